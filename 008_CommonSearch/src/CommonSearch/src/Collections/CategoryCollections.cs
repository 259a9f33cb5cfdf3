/*
 * Keeps a fixed array of CATEGORY_COUNT_MAX category collections whose slot numbers follow
 * positions in the shared DomainCollection's live domain list. Items are filed into every slot
 * named by their domains. Lookups by index or by domain name return null when out of range, and
 * ClearAllInfo resets every slot.
 */
using System;


namespace Tizen.TV.Service.CommonSearch
{
	public class CategoryCollections
	{
        private CategoryCollection[] categoryCollections;

        private DomainCollection domainCollection = null;

        public CategoryCollections(DomainCollection domainCollection)
        {
            this.domainCollection = domainCollection;
            categoryCollections = new CategoryCollection[CommonDefine.CATEGORY_COUNT_MAX];
            for (int i = 0; i < CommonDefine.CATEGORY_COUNT_MAX; i++)
            {
                categoryCollections[i] = new CategoryCollection();
            }
        }

		public void AddItemModelToProperCollections(BaseModel model)
		{
			// Items are filed only when the caller is the search-all app; for any other caller
			// this returns without touching a collection.
			if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
			{
				return;
			}

			foreach (string domain in model.domains)
			{
				// Unknown domains give index -1, and both that and indexes past the array size
				// give null from the indexer, so they are skipped; originalItemCount counts only
				// items actually filed.
				CategoryCollection col = this[domainCollection.Index(domain)];
				if (col != null)
				{
				    col.AddModel(model);
					col.originalItemCount++;
				}
			}
		}

		public CategoryCollection this[int index]
		{
			get
			{
                if (index >= 0 && index < CommonDefine.CATEGORY_COUNT_MAX)
                {
                    return categoryCollections[index];
                }
                return null;
			}
		}

        public CategoryCollection this[string categoryID]
        {
            get
            {
                // best_match always maps to slot 0, even before the domain list contains it.
                if(categoryID == "best_match")
                {
                    return categoryCollections[0];
                }

                int index = domainCollection.Index(categoryID);
                if (index >= 0 && index < CommonDefine.CATEGORY_COUNT_MAX)
                {
                    return categoryCollections[index];
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the internal array itself, so changes to its slots affect this object.
        /// </summary>
        public CategoryCollection[] getCollectionArray()
        {
            return categoryCollections;
        }

        public void ClearAllInfo()
        {
            for (int i = 0; i < CommonDefine.CATEGORY_COUNT_MAX; i++)
            {
                categoryCollections[i].ClearAllInfo();
            }
        }
    }
}
