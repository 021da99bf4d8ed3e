/*
 * Declares an internal pipe class whose only member is an empty constructor.
 */
using PriveTo.SELVIROInformation;
using System.IO.Pipes;

namespace PriveTo.Pipe
{
    class VelvoZoByAsyncNamedPipe
    {
        public VelvoZoByAsyncNamedPipe()
        {
        }
    }
}
