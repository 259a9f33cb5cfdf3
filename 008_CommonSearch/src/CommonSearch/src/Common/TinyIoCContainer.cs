/*
 * Maps types to view models that are built once, in the constructor, and returned by Resolve. Only
 * EntryViewModel and SearchResultViewModel are registered. Instance is a shared container, but the
 * public constructor allows more containers, each with its own view models.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonSearch
{
    public class TinyIoCContainers
    {
        public static readonly TinyIoCContainers Instance = new TinyIoCContainers();
        private readonly Dictionary<Type, object> dictionary = new Dictionary<Type, object>();
        public TinyIoCContainers()
        {
            SearchLogger.Log("start IOC register");
            EntryViewModel model = new EntryViewModel(new AutoKeywordCollection());
            // Dictionary.Add throws on a duplicate key, so each type can be registered only once.
            dictionary.Add(typeof(EntryViewModel), model);

            // The same DomainCollection goes to both the view model and CategoryCollections, so
            // they work on one shared collection.
            DomainCollection domains = new DomainCollection();
            SearchResultViewModel resModel = new SearchResultViewModel(new SearchResultCollection(), domains, new CategoryCollections(domains));
            dictionary.Add(typeof(SearchResultViewModel), resModel);

            SearchLogger.Log("end IOC register");
        }

        /// <summary>
        /// Lookup uses the exact type key. An unregistered type is logged and null is returned, and
        /// callers must cast the object result.
        /// </summary>
        public object Resolve<TService>() where TService : class
        {
            SearchLogger.Log("start, type is : " + typeof(TService));
            object obj = null;
            if (dictionary.ContainsKey(typeof(TService)))
            {
                obj = dictionary[typeof(TService)];
            }
            else
            {
                SearchLogger.Log("did not register this type");
            }
            SearchLogger.Log("end");
            return obj;
        }
    }
}
