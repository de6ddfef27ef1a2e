/*
 * Switches the setup area between its two pages by setting the ProductFunction held by
 * ViewManagerBase. With only two pages, NextPage and PrevPage both toggle between basic and
 * advanced, and any other current value is left unchanged.
 */
using System;

using Library.Enumeration;
namespace Library.ViewModel
{
    public class SetupManager : ViewManagerBase
    {
        public override void OnNavigatorChanged(Interface.INavigator navigator)
        {
            throw new NotImplementedException();
        }

        public void NextPage()
        {
            switch (ProductFunction)
            { 
                case ProductFunction.SETUP_BASIC:
                    this.ProductFunction = ProductFunction.SETUP_ADVENCED;
                    break;
                case ProductFunction.SETUP_ADVENCED:
                    this.ProductFunction = ProductFunction.SETUP_BASIC;
                    break;
            }

        }
        public void PrevPage()
        {
            switch (this.ProductFunction)
            {
                case ProductFunction.SETUP_BASIC:
                    this.ProductFunction = ProductFunction.SETUP_ADVENCED;
                    break;
                case ProductFunction.SETUP_ADVENCED:
                    this.ProductFunction = ProductFunction.SETUP_BASIC;
                    break;
            }
        }
        /// <summary>
        /// Sets any value as given, without the toggling or filtering done by NextPage and
        /// PrevPage.
        /// </summary>
        public void GotoPage(ProductFunction productFunction)
        {
            this.ProductFunction = productFunction;
        }
    }
}
