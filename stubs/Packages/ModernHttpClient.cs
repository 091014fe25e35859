// Stand-in for ModernHttpClient (native HTTP handlers for Xamarin): NativeMessageHandler hands on to
// .NET's own HttpClientHandler, which does the work.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
