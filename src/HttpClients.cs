/*
 * Names for HTTP clients; nameof makes each value its own name, such as "Middleware".
 */
namespace Miravia.Application
{
    public struct HttpClients
    {
        public const string Middleware = nameof(Middleware);
        public const string Hawksearch = nameof(Hawksearch);
        public const string HawksearchTracking = nameof(HawksearchTracking);
    }
}
