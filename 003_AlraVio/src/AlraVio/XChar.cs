/*
 * Groups six integer constants in a static class that cannot be instantiated; the values mix
 * hexadecimal and decimal literals.
 */
using System.Windows;
using Alravio;

namespace Alravio {
  public static class XChar {
    public const int SmallIntegral = 0xF2;
    public const int FunctionDef   = 0x1A6;
    public const int Root          = 0x1D6;
    public const int Integral      = 500;
    public const int Slash         = 958;
    public const int Semicolon     = 1068;
  }
}
