/*
 * Anchor of the ShowBoxLanguage resources (ShowBoxLanguage.resx): the help lines String1..String3
 * drawn on the gradation screens.
 */
namespace BelreDor.BLL.Test
{
    internal class ShowBoxLanguage
    {
    }
}
