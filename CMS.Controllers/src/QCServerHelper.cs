/*
 * Client for a QC server's REST API, built on RestSharp with Newtonsoft JSON. Each public getter
 * first calls TryLogin, which reuses a valid bearer token or asks the RequestPassword handler for
 * credentials and posts them to the token endpoint. A cancelled prompt or a failed login makes the
 * getter return null. Otherwise GetRequest builds a new client rooted at Server plus "api/" and
 * attaches the token. A 200 response is deserialized, with lists sorted. Any other status throws
 * ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;
using CMS.Controllers.DTO;
using CMS.Tools.General;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;

namespace CMS.Controllers
{
    public class QCServerHelper
    {
        /// <summary>
        /// Replaced by a new client on every login and every request; TryLogin and the getters
        /// share it.
        /// </summary>
        private RestClient client;
        /// <summary>
        /// Null until a login succeeds, and set back to null after a failed one.
        /// </summary>
        private BearerToken? token;

        private const string TokenUrl = "Token";
        /// <summary>
        /// The handler is expected to put the user name and password into Item, or to set Cancel to
        /// stop the login.
        /// </summary>
        public event EventHandler<CancellableRequestItemEventArgs<Tuple<string, string>>> RequestPassword;
        /// <summary>
        /// Raised only by TryLogin when login fails; the getters throw on non-OK responses instead.
        /// </summary>
        public event EventHandler<MessageEventArgs> Error;
#nullable disable
        public QCServerHelper()
        {
            // The trailing slash is needed because CreateClient appends "api/" directly to this
            // address (a program setting).
            Server = Model.ProgramSettingsHelper.Settings.QCServer;
        }
#nullable enable


        public string Server { get; set; }

        /// <summary>
        /// Indicates whether the current token is valid.
        /// </summary>
        public bool HasValidToken
        {
            get
            {
                return token?.IsValid ?? false;
            }
        }

        /// <summary>
        /// Gets the "api/QCTrades" resource.
        /// </summary>
        /// <returns></returns>
        public List<QCTradeDTO>? GetTrades()
        {
            if (!TryLogin())
            {
                return null;
            }

            RestRequest request = GetRequest("QCTrades");
            var response = client.ExecuteAsync(request).GetAwaiter().GetResult();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Data is null when the body cannot be deserialized, and null is then returned
                // without sorting. Sort uses the DTO's default ordering.
                List<QCTradeDTO>? result = client.Deserialize<List<QCTradeDTO>>(response).Data;
                result?.Sort();
                return result;
            }
            else if (response.StatusCode != default(HttpStatusCode))
            {
                throw new ApplicationException(response.StatusDescription);
            }
            else
            {
                throw new ApplicationException(response.ErrorMessage);
            }
        }

        public QCTradeDTO? GetTrade(Guid id)
        {
            if (!TryLogin())
            {
                return null;
            }

            RestRequest request = GetRequest("QCTrades/{id}");
            // The GUID replaces the {id} placeholder in the resource path.
            request.AddUrlSegment("id", id.ToString());
            var response = client.ExecuteAsync(request).GetAwaiter().GetResult();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                QCTradeDTO? result = client.Deserialize<QCTradeDTO>(response).Data;
                return result;
            }
            else if (response.StatusCode != default(HttpStatusCode))
            {
                throw new ApplicationException(response.StatusDescription);
            }
            else
            {
                throw new ApplicationException(response.ErrorMessage);
            }
        }


        /// <summary>
        /// Gets the "api/QCPhases" resource.
        /// </summary>
        /// <returns></returns>
        public List<QCPhaseDTO>? GetPhases()
        {
            if (!TryLogin())
            {
                return null;
            }

            RestRequest request = GetRequest("QCPhases");
            var response = client.ExecuteAsync(request).GetAwaiter().GetResult();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<QCPhaseDTO>? result = client.Deserialize<List<QCPhaseDTO>>(response).Data;
                result?.Sort();
                return result;
            }
            else if (response.StatusCode != default(HttpStatusCode))
            {
                throw new ApplicationException(response.StatusDescription);
            }
            else
            {
                throw new ApplicationException(response.ErrorMessage);
            }
        }


        public QCPhaseDTO? GetPhase(Guid id)
        {
            if (!TryLogin())
            {
                return null;
            }

            RestRequest request = GetRequest("QCPhases/{id}");
            request.AddUrlSegment("id", id.ToString());
            var response = client.ExecuteAsync(request).GetAwaiter().GetResult();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                QCPhaseDTO? result = client.Deserialize<QCPhaseDTO>(response).Data;
                return result;
            }
            else if (response.StatusCode != default(HttpStatusCode))
            {
                throw new ApplicationException(response.StatusDescription);
            }
            else
            {
                throw new ApplicationException(response.ErrorMessage);
            }
        }

        /// <summary>
        /// Gets the "api/QCItems/GetItems" resource.
        /// </summary>
        /// <param name="tradeID"></param>
        /// <param name="phaseID"></param>
        /// <returns></returns>
        public List<QCItemDTO>? GetQCItems(Guid? tradeID, Guid? phaseID)
        {
            if (!TryLogin())
            {
                return null;
            }

            RestRequest request = GetRequest("QCItems/GetItems");
            // Trade and phase IDs travel as query string parameters rather than path segments.
            request.AddQueryParameter("tradeID", tradeID?.ToString());
            request.AddQueryParameter("phaseID", phaseID?.ToString());
            var response = client.ExecuteAsync(request).GetAwaiter().GetResult();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                List<QCItemDTO>? result = client.Deserialize<List<QCItemDTO>>(response).Data;
                result?.Sort();
                return result;
            }
            else if (response.StatusCode != default(HttpStatusCode))
            {
                throw new ApplicationException(response.StatusDescription);
            }
            else
            {
                throw new ApplicationException(response.ErrorMessage);
            }
        }

        /// <summary>
        /// Gets the "api/QCItems/{id}" resource.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public QCItemDTO? GetQCItem(Guid id)
        {
            if (!TryLogin())
            {
                return null;
            }

            RestRequest request = GetRequest("QCItems/{id}");
            request.AddUrlSegment("id", id.ToString());
            var response = client.ExecuteAsync(request).GetAwaiter().GetResult();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                QCItemDTO? result = client.Deserialize<QCItemDTO>(response).Data;
                return result;
            }
            else if (response.StatusCode != default(HttpStatusCode))
            {
                throw new ApplicationException(response.StatusDescription);
            }
            else
            {
                throw new ApplicationException(response.ErrorMessage);
            }
        }

        private bool TryLogin()
        {
            // A token past its expiry by local time fails IsValid, so the user is asked for
            // credentials again.
            if (token != null && token.IsValid)
            {
                return true;
            }

            CancellableRequestItemEventArgs<Tuple<string, string>> args = new();
            RequestPassword?.Invoke(this, args);
            if (args.Cancel)
            {
                return false;
            }

            // The token request uses Server without "api/", so the endpoint is Server followed by
            // "Token".
            client = CreateClient(Server);
            RestRequest request = new RestRequest(TokenUrl, Method.Post);
            // OAuth-style password grant: the user name, the password and grant_type "password"
            // are sent as form fields in the POST body.
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddParameter("userName", args.Item.Item1);
            request.AddParameter("password", args.Item.Item2);
            request.AddParameter("grant_type", "password");
            try
            {
                var response = client.ExecuteAsync(request).GetAwaiter().GetResult();
                if (response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == HttpStatusCode.OK)
                {
                    // Content! assumes a body on a 200 reply. Returning IsValid makes a reply
                    // without an access token, or with a past expiry, count as a failed login,
                    // although the token stays stored.
                    token = JsonConvert.DeserializeObject<BearerToken>(response.Content!);
                    return token.IsValid;
                }
                else
                {
                    // Clearing the token makes the next call prompt for credentials again.
                    token = null;
                    string? message = null;
                    if (!string.IsNullOrWhiteSpace(response.Content))
                    {
                        // The anonymous template gives the expected shape of an error body. The
                        // message joins the status description and error_description, for example
                        // "Bad Request: " followed by the server's text.
                        var x = new { error = string.Empty, error_description = string.Empty };
                        var xResponse = JsonConvert.DeserializeAnonymousType(response.Content, x);
                        message = $"{response.StatusDescription}: {xResponse?.error_description}";

                    }
                    else
                    {
                        // With no body, RestSharp's error message is used, or "Unknown Error."
                        // when that is blank too.
                        message = string.IsNullOrWhiteSpace(response.ErrorMessage) ? "Unknown Error." : response.ErrorMessage;
                    }
                    Error?.Invoke(this, new MessageEventArgs(message));
                    return false;
                }
            }
            catch(Exception x)
            {
                // Exceptions from the request or from deserializing are reported through Error
                // instead of propagating.
                Error?.Invoke(this, new MessageEventArgs(x.Message));
                return false;
            }
        }

        private RestRequest GetRequest(string resource)
        {
            // A new client is built for each request at Server plus "api/", so resource "QCTrades"
            // resolves to Server followed by "api/QCTrades".
            client = CreateClient(Server, "api");
            RestRequest request = new RestRequest(resource, Method.Get)
            {
                RequestFormat = DataFormat.Json
            };
            // token! relies on the getters calling this only after TryLogin returned true.
            request.AddHeader("Authorization", $"Bearer {token!.AccessToken}");
            return request;
        }

        private RestClient CreateClient(string server, string? baseUrl = null)
        {
            string apiAddress = server;
            // Without baseUrl, the client uses Server exactly as configured.
            if (!string.IsNullOrEmpty(baseUrl))
            {
                apiAddress += $"{baseUrl}/";
            }
            var client = new RestClient(apiAddress);
            client.UseNewtonsoftJson();
            return client;
        }
    }
}
