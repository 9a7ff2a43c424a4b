/*
 * Empty internal class whose constructor takes no arguments and sets nothing.
 */
namespace WMI_Rocker.InputTextBox
{
    internal class Text
    {
        public Text()
        {
        }
    }
}
