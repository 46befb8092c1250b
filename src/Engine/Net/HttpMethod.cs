/*
 * Lists the two HTTP request methods available: GET and POST.
 */
namespace Engine.Net {

    public enum HttpMethod {
        GET,
        POST
    }
}
