/*
 * Fetches product data from the middleware API, either one product by id or a list by an
 * interactive id, and deserializes the JSON into Product objects. A non-success status yields an
 * empty Product or an empty list instead of null. Exceptions from the call or from parsing
 * propagate to the caller. Product's helper methods read attribute values, each of which is keyed
 * by field name and holds a list of AttributeValue entries.
 */
using AutoMapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public class ProductLookupService : IProductLookupService
    {
        private readonly HttpClient _client;
        private readonly IMapper _mapper;

        public ProductLookupService(IHttpClientFactory httpClientFactory, IMapper mapper)
        {
            _client = httpClientFactory.CreateClient(HttpClients.Middleware);
            _mapper = mapper;
        }

        public async Task<Product> GetByIdAsync(Guid productId)
        {
            var response = await _client.GetAsync($"vpa/products/{productId}");

            if (!response.IsSuccessStatusCode) return new Product();

            var ret = JsonConvert.DeserializeObject<Product>(await response.Content.ReadAsStringAsync());

            // The Id is set from the argument, which overrides any id present in the response
            // body.
            ret.Id = productId;

            return ret;
        }

        public async Task<List<Product>> GetInteractiveDataById(string id)
        {
            var response = await _client.GetAsync("vpa/products/interactive/" + id);

            if (!response.IsSuccessStatusCode) return new List<Product>();

            return JsonConvert.DeserializeObject<List<Product>>(await response.Content.ReadAsStringAsync());
        }
    }

    public class Product
    {
        public Guid Id { get; set; }

        public string Image { get; set; }

        public string Name { get; set; }

        public string ProductCode { get; set; }

        public string Description { get; set; }

        public Dictionary<string, List<AttributeValue>> Attributes { get; set; }

        public List<string> Assets { get; set; }

        public List<string> Resources { get; set; }

        public Dictionary<RelatedProductRelationshipType, List<RelatedProduct>> RelatedProducts { get; set; }

        public string Coordinate { get; set; }

        public string ProductGroup { get; set; }

        public string CustomUrl { get; set; }

        /// <summary>
        /// Returns the first value for the field, or a new AttributeValue when the field is missing
        /// or has no entries.
        /// </summary>
        public AttributeValue GetAttribute(string field)
        {
            if (Attributes.TryGetValue(field, out var value) && value.Count > 0) return value.FirstOrDefault();
            return new AttributeValue();
        }

        public string GetAttributeValue(string field)
        {
            // A missing field gives an empty string. A present but empty list gives the Value of a
            // fresh AttributeValue.
            if (!Attributes.TryGetValue(field, out var value)) return "";

            var attribute = value.FirstOrDefault() ?? new AttributeValue();
            return attribute.Value;
        }

        public bool GetBooleanAttributeValue(string field)
        {
            // The result is true only when the text parses as a boolean and is true. The parse
            // ignores case, so "True" works, while "yes" or a missing field gives false.
            return bool.TryParse(GetAttributeValue(field), out var value) && value;
        }

        public decimal GetDecimalAttributeValue(string field)
        {
            // Parses with the current culture, and any failure, including a missing field, yields
            // 0.
            return decimal.TryParse(GetAttributeValue(field), out var value) ? value : 0;
        }

        public List<string> GetAttributeValues(string field)
        {
            // Returns every entry's Value in its stored order, or an empty list when the field is
            // missing or has no entries.
            if (Attributes.TryGetValue(field, out var values) && values.Count > 0) return values.Select(value => value.Value).ToList();
            return new List<string>();
        }
    }

    public class RelatedProduct
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public List<string> Assets { get; set; }
    }
}
