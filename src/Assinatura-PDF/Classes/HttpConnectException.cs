/*
 * Exception whose message reports a connection or server error from HttpConnect.
 */
using System;

namespace Assinatura_PDF.Classes
{
    public class HttpConnectException : Exception
    {
        public HttpConnectException(string mensagem) : base(mensagem)
        {
        }
    }
}
