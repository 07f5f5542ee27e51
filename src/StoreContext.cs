using System;
using System.Collections.Generic;

namespace Miravia.Application {
    /// <summary>
    /// Registered as a singleton, so this holds the shopper's state for the whole app run.
    /// </summary>
    public class StoreContext {
        public Guid CurrentProductId { get; set; }

        public string CurrentCatalogMaterialType { get; set; }

        public string CurrentProductType { get; set; }
        
        public string CurrentContentCode { get; set; }

        public Issue SelectedIssue { get; set; }

        public string CustomURL { get; set; }

        /// <summary>
        /// Collections and objects start non-null, so readers need not check for null before use.
        /// </summary>
        public GuidedQuestionCategory CurrentGuidedQuestionCategory { get; set; } = new GuidedQuestionCategory();
        
        public List<string> GuidedQuestionFacetValues { get; set; } = new List<string>();
        
        public string SearchKeyword { get; set; }

        public string CurrentCity { get; set; }
        
        public string CurrentState { get; set; }
        
        public string CurrentCityState {get; set; }

        //Used to hold selected products in the product detail sidebar click 
        public  Dictionary<string, Product> AddedProducts { get; set; } = new Dictionary<string, Product>();

        //Used to save a persons selections in the Product Filter Sidebar
        public AttributeValue SelectedProductType { get; set; } = new AttributeValue();

        //Used to save a persons selections in the Product Filter Sidebar
        public Dictionary<string, List<String>> SelectedValues { get; set; } = new Dictionary<string, List<string>>();

        public SearchResult Results { get; set; }
        public Guid VisitId { get; set; }
        public Guid QueryId { get; set; }
        public SearchKeyword HawkSearchKeyWord { get; set; }
    }
}
