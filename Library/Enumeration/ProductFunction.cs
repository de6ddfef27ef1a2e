/*
 * Fixed integer codes for the product functions, with NONE as zero and sound and setup subentries.
 */
namespace Library.Enumeration
{
    public enum ProductFunction
    {
        NONE = 0,

        SOUND = 1,
        SOUND_DEVICE = 2,
        SOUND_EQ = 3,
        SOUND_NAHIMIC = 4,

        LED = 5,
        SETUP = 6,
        SETUP_BASIC = 7,
        SETUP_ADVENCED = 8,
    }
}
