// Stand-in for the maker's Gerrit REST client library IXVOTIA.Gerrit.API (its HTTP error exceptions);
// thrown by GerritApis for the status codes HttpClient returns.
using System;

namespace IXVOTIA.Gerrit.API.Exceptions
{
    /// <summary>The server answered 404 Not Found.</summary>
    public class UriNotFoundException : Exception { public UriNotFoundException(string message) : base(message) { } }

    /// <summary>The server answered 403 Forbidden.</summary>
    public class UriForbiddenException : Exception { public UriForbiddenException(string message) : base(message) { } }

    /// <summary>The server answered 401 Unauthorized (missing or wrong account).</summary>
    public class UriUnauthorizedAccessException : Exception { public UriUnauthorizedAccessException(string message) : base(message) { } }
}
