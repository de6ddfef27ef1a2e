/*
 * Steps the sound panel between its pages by reassigning the inherited ProductFunction. The base
 * setter tells registered navigators Deactivated for the page being left, then Activated for the
 * new one. The plain pair of methods toggles between SOUND_DEVICE and SOUND_EQ, and the Quick pair
 * toggles between SOUND_DEVICE and SOUND_NAHIMIC. Any other current value is left alone.
 */
using Library.Enumeration;
using Library.Interface;
using MyNetLibrary.ViewModel;

namespace Library.ViewModel
{
	/// <summary>
	/// SoundManager
	/// </summary>
    public class SoundManager : ViewManagerBase
    {
        /// <summary>
        /// OnNavigatorChanged
        /// </summary>
        public override void OnNavigatorChanged(INavigator navigator)
        {
        }

        /// <summary>
        /// Two-page toggle that works in both directions. From SOUND_NAHIMIC or any other value
        /// nothing changes, so no events fire.
        /// </summary>
        public void NextPage()
        {
            switch (ProductFunction)
            {
                case ProductFunction.SOUND_DEVICE:
                    ProductFunction = ProductFunction.SOUND_EQ;
                    break;
                case ProductFunction.SOUND_EQ:
                    ProductFunction = ProductFunction.SOUND_DEVICE;
                    break;
            }
        }

        /// <summary>
        /// Toggle for the quick layout. From SOUND_EQ this leaves the page as it is, so the caller
        /// still sees SOUND_EQ afterwards.
        /// </summary>
        public void NextPageQuick()
        {
            switch (ProductFunction)
            {
                case ProductFunction.SOUND_DEVICE:
                    ProductFunction = ProductFunction.SOUND_NAHIMIC;
                    break;
                case ProductFunction.SOUND_NAHIMIC:
                    ProductFunction = ProductFunction.SOUND_DEVICE;
                    break;
            }
        }

        /// <summary>
        /// Moves exactly as NextPage does, because a cycle of two pages lands on the same page in
        /// either direction.
        /// </summary>
        public void PrevPage()
        {
            switch (ProductFunction)
            {
                case ProductFunction.SOUND_DEVICE:
                    ProductFunction = ProductFunction.SOUND_EQ;
                    break;
                case ProductFunction.SOUND_EQ:
                    ProductFunction = ProductFunction.SOUND_DEVICE;
                    break;
            }
        }

        public void PrevPageQuick()
        {
            switch (ProductFunction)
            {
                case ProductFunction.SOUND_DEVICE:
                    ProductFunction = ProductFunction.SOUND_NAHIMIC;
                    break;
                case ProductFunction.SOUND_NAHIMIC:
                    ProductFunction = ProductFunction.SOUND_DEVICE;
                    break;
            }
        }

        /// <summary>
        /// Assigning the page already shown raises no events. The exception is SETUP, which the
        /// base setter swaps back to the previous page.
        /// </summary>
        public void GotoPage(ProductFunction productFunction)
        {
            ProductFunction = productFunction;
        }
    }
}
