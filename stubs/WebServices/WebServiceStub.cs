// SKELETON: stand-in for the Tumblr, Instagram and Flickr web services.
using System;

namespace WebServices
{
    public class WebServiceStub : IDisposable
    {
        public WebServiceStub(string accountsFolder, int port) { }
        public string BaseAddress { get { return ""; } }
        public void Dispose() { }
        public static void Main(string[] args) { }
    }
}
