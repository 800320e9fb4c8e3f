/*
 * Separates table events about the Header from those about the Background.
 */
namespace TelvoVio
{
    public enum TableEventType { Header, Background }
}
