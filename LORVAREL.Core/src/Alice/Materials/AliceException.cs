/*
 * Exception type carrying an AliceExceptionCode, plus a subclass for an unavailable layer name
 * that keeps the name and sets the code and message itself.
 */
using System;

namespace LORVAREL.Core.Alice.Materials
{
    public class AliceException : Exception
    {
        public AliceExceptionCode AliceCode { get; }

        public AliceException(AliceExceptionCode aliceCode, string message = "Error during execution of Alice") : base(message)
        {
            AliceCode = aliceCode;
        }
    }

    
    public class LayerNameNotAvailable : AliceException
    {
        public string LayerName { get; }
        public LayerNameNotAvailable(string layer) : base(AliceExceptionCode.LayerNameNotAvailable, $"Layer name {layer} is not available!")
        {
            LayerName = layer;
        }
    }
}
