// Stand-in for the maker's Bitbucket REST client library IXVOTIA.BitBucket.API2 (its HTTP error exceptions);
// thrown by BitBucketApi for the status codes HttpClient returns.
using System;

namespace IXVOTIA.BitBucket.API2.Exceptions
{
    /// <summary>The server answered 403 Forbidden.</summary>
    public class BitBucketForbiddenException : Exception { public BitBucketForbiddenException(string message) : base(message) { } }

    /// <summary>The server answered 401 Unauthorized (missing or wrong account).</summary>
    public class BitBucketUnauthorizedAccessException : Exception { public BitBucketUnauthorizedAccessException(string message) : base(message) { } }
}
