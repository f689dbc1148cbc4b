/*
 * Fetches reference data over HTTP for the app: a remote configuration list through a
 * factory-provided client, a list of online partner shops from an address held in the in-app
 * config, and blog posts parsed from an RSS-style XML response. Each result is wrapped in a
 * ResponseContainer, which carries either Data or a list of Errors.
 */
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Services.Data.Http.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;

namespace Veltalix.Mobile.TalviDor.Services.Data.Http
{
    public class ReferentialHttpService : AuthenticatedHttpServiceBase
    {
        public ReferentialHttpService(IAuthenticationService authenticationService,
                                      ILogService logService,
                                      IAnalyticsService analyticsService)
            : base(authenticationService,
                   logService,
                   analyticsService)
        {
            
        }

        #region Methods

        public async Task<ResponseContainer<IEnumerable<GetConfigurationKey>>> GetRemoteConfig()
        {
            var client = await GetHttpClientFromFactoryAsync();
            // The empty string is passed as the path, so the request relies on the client the
            // factory supplies.
            var response = await Get<IEnumerable<GetConfigurationKey>>(client, string.Empty);
            return response;
        }

        public async Task<ResponseContainer<List<Webshop>>> GetOnlinePartners()
        {
            var response = new ResponseContainer<List<Webshop>>();
            await Instances.InitOrRefreshInAppConfig();
            // A short-lived client is built here instead of the factory one, and it is disposed
            // when the call returns.
            using (var onlinePartnersClient = new HttpClient())
            {
                onlinePartnersClient.BaseAddress = new Uri(Instances.InAppConfig.Webshop);
                var onlinePartnersResponse = await Get<IEnumerable<Webshop>>(onlinePartnersClient, string.Empty);
                if (onlinePartnersResponse.HasError)
                {
                    response.Errors.AddRange(onlinePartnersResponse.Errors);
                }
                else
                {
                    // Copies the returned sequence into a List so it matches the container's type;
                    // on error, Data is left unset.
                    response.Data = new List<Webshop>(onlinePartnersResponse.Data);
                }

                return response;
            }
        }

        internal async Task HttpBlogResponseXmlDeserialize(HttpResponseMessage httpResponse, ResponseContainer<List<BlogPost>> responseContainer)
        {
            try
            {
                var xmlResult = await httpResponse.Content.ReadAsStringAsync();
                var xml = XDocument.Parse(xmlResult);

                var documentRootAttributes = xml.Document.Root.Attributes();
                // The first root attribute whose local name contains "article" supplies a
                // namespace for the image element. If no such attribute exists, ImageUrl becomes
                // an empty string.
                var imageUrlKey = documentRootAttributes.FirstOrDefault(x => x.Name.LocalName.Contains("article"))?.Value;
                // A missing title, pubDate, description or link element throws here, and the catch
                // below records that as an error.
                var blogPosts = xml.Descendants("item")
                               .Select(descendant => new BlogPost
                               {
                                   Title = descendant.Element("title").Value,
                                   PublishedDate = descendant.Element("pubDate").Value,
                                   Content = descendant.Element("description").Value,
                                   Link = descendant.Element("link").Value,
                                   ImageUrl = !string.IsNullOrWhiteSpace(imageUrlKey) ? descendant.Element($"{{{imageUrlKey}}}talvidor")?.Value : string.Empty
                               }).ToList();

                responseContainer.Data = blogPosts;
            }
            catch (Exception e)
            {
                // Any parse or read failure leaves Data untouched and adds one error to the
                // container.
                responseContainer.Errors.Add(AppError.FromException(e));
            }
        }

        protected override Task<HttpClient> GetHttpClientFromFactoryAsync()
        {
            return HttpClientFactory.JalbebexBeneficiaryGetConfigHttpClient();
        }


        #endregion
    }
}
