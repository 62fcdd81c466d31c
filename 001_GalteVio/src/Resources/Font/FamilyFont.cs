/*
 * Font family name strings: four fa- style names and three Roboto faces. They are public static
 * fields rather than readonly fields or constants, so any code can reassign them at runtime.
 */
namespace GalteVio.Resources.Font
{
    public static class FamilyFont
    {
        public static string LightStyle = "fa-light-300";
        public static string RegularStyle = "fa-regular-400";
        public static string SolidStyle = "fa-solid-900";
        public static string DuotoneStyle = "fa-duotone-900";

        public static string RobotoBold = "Roboto-Bold";
        public static string RobotoItalic = "Roboto-Italic";
        public static string RobotoRegular = "Roboto-Regular";
    }
}
