/*
 * Three table background styles: Transparent, White or Rows.
 */
namespace TelvoVio
{
    public enum TableBackground { Transparent, White, Rows }
}
