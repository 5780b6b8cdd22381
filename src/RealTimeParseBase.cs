/*
 * Base class for time sources: subclasses choose the HTTP method and turn a finished request into
 * a UTC time, while the base class turns the URL into an absolute Uri.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public abstract class RealTimeParseBase
{
    public abstract HttpRequestMethod RequestMethod { get; }

    private Uri uri;
    public Uri GetTimeFromURI { get { return uri; } }

    public RealTimeParseBase(string url)
    {
        uri = UrlToUri(url);
    }

    public abstract bool Pase2UTCTime(UnityWebRequest request, out DateTime realTime);

    /// <summary>
    /// 转换Uri
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    private static Uri UrlToUri(string url)
    {
        Uri uri;
        // An invalid or relative URL is logged and leaves the Uri null.
        if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
        {
            Debug.LogError("Could not create URI from URL: " + url);
        }
        return uri;
    }
}
