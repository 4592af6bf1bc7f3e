// Stand-in for UniRx (Reactive Extensions for Unity): ObservableWWW.Post and WWWErrorException, doing real HTTP with HttpClient; results are delivered during a frame.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UniRx
{
    public static class ObservableWWW
    {
        static readonly HttpClient client = new HttpClient();

        /// <summary>Cold: each subscription sends its own POST. The body arrives as one value followed by
        /// completion; a failed transfer or a non-2xx status arrives as WWWErrorException.</summary>
        public static IObservable<string> Post(string url, byte[] postData, Dictionary<string, string> headers) =>
            Observable.Create<string>(observer =>
            {
                var cts = new CancellationTokenSource();
                var task = Send(url, postData, headers, cts.Token);
                // The response is picked up by a per-frame poll on the finished HttpClient task,
                // unlike UniRx, which runs a Unity WWW in a coroutine; there is also no progress
                // argument here.
                var poll = MainThreadDispatcher.Poll(() => task.IsCompleted, () =>
                {
                    var r = task.Result;
                    if (r.Error != null) observer.OnError(r.Error);
                    else { observer.OnNext(r.Text); observer.OnCompleted(); }
                });
                return Disposable.Create(() => { poll.Dispose(); cts.Cancel(); });
            });

        sealed class Result { public string Text; public WWWErrorException Error; }

        static async Task<Result> Send(string url, byte[] postData, Dictionary<string, string> headers, CancellationToken ct)
        {
            try
            {
                using var req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData ?? Array.Empty<byte>()) };
                req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                            req.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                        else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using var res = await client.SendAsync(req, ct).ConfigureAwait(false);
                var text = await res.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
                if (res.IsSuccessStatusCode) return new Result { Text = text };
                var rh = new Dictionary<string, string>();
                foreach (var h in res.Headers) rh[h.Key] = string.Join(", ", h.Value);
                foreach (var h in res.Content.Headers) rh[h.Key] = string.Join(", ", h.Value);
                return new Result { Error = new WWWErrorException((int)res.StatusCode + " " + res.ReasonPhrase, text, rh) };
            }
            catch (Exception e) when (!ct.IsCancellationRequested)
            {
                return new Result { Error = new WWWErrorException(e.GetBaseException().Message, string.Empty, new Dictionary<string, string>()) };
            }
            catch (Exception)
            {
                return new Result();
            }
        }
    }

    /// <summary>An error as Unity's WWW reports it: RawErrorMessage is "404 Not Found" when the server
    /// answered (HasResponse, StatusCode), or the transport error otherwise.</summary>
    public class WWWErrorException : Exception
    {
        public string RawErrorMessage { get; private set; }
        public bool HasResponse { get; private set; }
        public string Text { get; private set; }
        public HttpStatusCode StatusCode { get; private set; }
        public Dictionary<string, string> ResponseHeaders { get; private set; }

        /// <summary>
        /// Built from a message, the body and the headers, unlike UniRx, whose WWWErrorException is
        /// built from the WWW object and exposes it.
        /// </summary>
        public WWWErrorException(string rawErrorMessage, string text, Dictionary<string, string> responseHeaders)
        {
            RawErrorMessage = rawErrorMessage ?? string.Empty;
            Text = text;
            ResponseHeaders = responseHeaders ?? new Dictionary<string, string>();
            var first = RawErrorMessage.Split(' ')[0];
            if (int.TryParse(first, out var code)) { HasResponse = true; StatusCode = (HttpStatusCode)code; }
        }

        public override string Message => RawErrorMessage;
        public override string ToString() => string.IsNullOrEmpty(Text) ? RawErrorMessage : RawErrorMessage + " " + Text;
    }
}
