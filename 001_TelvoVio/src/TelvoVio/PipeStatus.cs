/*
 * Names six pipe states: Down, Waiting, Connected, Send, WaitResponse and Read.
 */
using System.IO.Pipes;

namespace TelvoVio
{
    public enum PipeStatus { Down, Waiting, Connected, Send, WaitResponse, Read }
}
