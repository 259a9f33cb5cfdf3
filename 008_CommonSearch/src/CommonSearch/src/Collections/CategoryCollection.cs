/*
 * Holds one category's items together with its paging state, which is the next request index, the
 * count of items filed into it, a last-page flag and the requested page; ClearAllInfo resets that
 * state and removes the stored items.
 */
using System;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
	public class CategoryCollection : DataCollectionBase
	{
		public int curIndexForReq = 0;
		public int originalItemCount = 0;
		public bool isLastPage = false;
		public String requestedPageNum = "";
		public CategoryCollection()
		{
			SearchLogger.Log("start");
		}

		public void ClearAllInfo()
		{
			curIndexForReq = 0;
			originalItemCount = 0;
            isLastPage = false;
            requestedPageNum = "";
			ClearAll();
		}
        
    }
	
}
