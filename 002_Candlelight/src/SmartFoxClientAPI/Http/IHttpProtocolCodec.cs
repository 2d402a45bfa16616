namespace SmartFoxClientAPI.Http
{
    // an HTTP codec which is responsible to decoding/encoding SFS protocol native format
    internal interface IHttpProtocolCodec
    {
        /// <summary>
        /// Pairs with Decode; a message encoded with a session id must round-trip back to its
        /// native protocol form.
        /// </summary>
        string Encode(string sessionId, string message);
        string Decode(string message);
    }
}
