/*
 * Two regions, German and English; German is the default value.
 */
namespace WPF.Controls
{
    public enum Region { German, English }
}
