/*
 * Supplies voice-search hint phrases: a small linear congruential generator seeded from the launch
 * time drives random picks, and a singleton collection loads a per-language hint list into
 * DataList. It mixes that list with a stored cache when the cache is recent and in the same
 * language, then keeps the chosen hints. PreloadVoiceHint runs the same selection early, so a
 * later GetVoiceHintRandomlyWithCheckingCondition call returns the stored result without picking
 * again. isThereAnyMatchedVoiceHint compares a typed utterance against the last chosen hints,
 * ignoring whitespace.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{

    /// <summary>
    /// Class for random number generator
    /// </summary>
    internal class RandomNumberGenerator
    {
        /// <summary>
        /// Generator state; each getNext call advances it, so the sequence depends on both the seed
        /// and the number of calls made.
        /// </summary>
        private long seed = 5;
        public RandomNumberGenerator(long seed)
        {
            this.seed = seed;
        }
        public long getNext()
        {
            // Multiplication overflow wraps silently in the default unchecked context, and bits
            // 16–30 are returned, giving 0 to 32767. Example: with seed 5, the new seed is
            // 214013*5+2531011 = 3601076, and 3601076>>16 = 54.
            seed = 214013 * seed + 2531011;
            return (seed >> 16) & 0x7fff;
        }
    }

    ///<summary>
    ///VoiceHint collection
    ///</summary>
    public class VoiceHintCollection : DataCollectionBase
    {
        private const int NUM_VOICE_HINT_RECOMMEND_PICK = 3;

        private VoiceHintCollection()
        {
            SearchLogger.Log();
            // Seeding from the launch time makes the picks differ between launches but repeat
            // within the same sequence of calls.
            RNG = new RandomNumberGenerator(TimeMgr.GetLaunchedTime());
        }

        private static readonly VoiceHintCollection instance = new VoiceHintCollection();

        private RandomNumberGenerator RNG;

        /// <summary>
        /// Holds the last selected hints, which isThereAnyMatchedVoiceHint matches against; after a
        /// selection, preloadedVoiceHint refers to this same list instance.
        /// </summary>
        private List<string> printedVoiceHint = new List<string>();
        private List<string> preloadedVoiceHint = new List<string>();

        ///<summary>
        ///Voice hint collection instance
        ///</summary>
        public static VoiceHintCollection Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Method for setting voicehint by language
        /// </summary>
        /// <param name="lang">language code</param>
        public void SetVoiceHintByLanguage(string lang)
        {
            SearchLogger.Log("-----start");

            // Any language code not listed here leaves DataList as it was.
            switch (lang)
            {
                case "ko_KR":
                    DataList = VoiceConstants.VoiceHint.KR.Select(s => (object)s).ToList();
                    break;

                case "en_US":
                    DataList = VoiceConstants.VoiceHint.US.Select(s => (object)s).ToList();
                    break;

                case "en_GB":
                    DataList = VoiceConstants.VoiceHint.GB.Select(s => (object)s).ToList();
                    break;

                case "de_DE":
                    DataList = VoiceConstants.VoiceHint.DE.Select(s => (object)s).ToList();
                    break;

                case "it_IT":
                    DataList = VoiceConstants.VoiceHint.IT.Select(s => (object)s).ToList();
                    break;

                case "es_ES":
                    DataList = VoiceConstants.VoiceHint.ES.Select(s => (object)s).ToList();
                    break;

                case "fr_FR":
                    DataList = VoiceConstants.VoiceHint.FR.Select(s => (object)s).ToList();
                    break;

                case "pt_BR":
                    DataList = VoiceConstants.VoiceHint.BR.Select(s => (object)s).ToList();
                    break;

                case "en_IN":
                    DataList = VoiceConstants.VoiceHint.IN.Select(s => (object)s).ToList();
                    break;
            }

            SearchLogger.Log("DataList.Count = " + DataList?.Count);
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Samples without replacement by removing each picked item from input, so the caller's
        /// list is modified. When input has cnt or fewer items, the same list instance is returned
        /// in its original order.
        /// </summary>
        public List<string> PickListItemRandomly(List<string> input, int cnt)
        {
            if (input.Count <= cnt)
                return input;

            List<string> random_pick = new List<string>();
            for (int i = 0; i < cnt; i++)
            {
                // Because getNext is never negative, idx is always a valid index. Example: with 5
                // items, the three picks use modulo 5, then 4, then 3.
                int idx = (int)RNG.getNext() % input.Count;
                random_pick.Add(input[idx]);
                input.RemoveAt(idx);
            }
            return random_pick;
        }

        public void PreloadVoiceHint()
        {
            SearchLogger.Log();
            GetVoiceHintRandomlyWithCheckingCondition(out _);
        }

        /// <summary>
        /// Method for getting Voice Hint for recommendation (Customized + Local)
        /// </summary>
        /// <returns>List of voice hint strings will be displayed</returns>
        public bool GetVoiceHintRandomlyWithCheckingCondition(out List<string> resultList)
        {
            bool isConditionPassed = false;

            string lang = "";
            // The condition check runs on every call, even when a preloaded result exists; lang
            // comes from this check.
            isConditionPassed = FunctionProvider.CheckVoiceHintShowingCondition(out lang);
            if (!isConditionPassed)
            {
                SearchLogger.Log("Not Hint showing condition, return empty.");
                resultList = new List<string>();
                return false;
            }

            // use preloaded voice hint
            if (preloadedVoiceHint.Count > 0)
            {
                // Returns the stored list instance itself, so the same hints are shown until that
                // list is empty.
                resultList = preloadedVoiceHint;
                SearchLogger.Log("Already made, " + resultList.ToJsonString());
                return true;
            }

            SetVoiceHintByLanguage(lang);
            // DataList holds boxed strings, so they are cast back to string here.
            List<string> local_list = (DataList?.Select(s => (string)s))?.ToList();

            string cached_hint = SearchStorage.Instance.GetItem("voicehint_cache_data");
            string cached_time = SearchStorage.Instance.GetItem("voicehint_cache_time");
            // A missing timestamp becomes 0, which fails the cache test below.
            long cached_time_l = String.IsNullOrEmpty(cached_time) ? 0 : Int64.Parse(cached_time, NumberStyles.Any, CultureInfo.InvariantCulture);
            string cached_lang = SearchStorage.Instance.GetItem("voicehint_cache_lang");
            long current_time = TimeMgr.GetLaunchedTime();

            SearchLogger.Log($"CachedTime: {cached_time_l}, CurrentTime: {current_time}, CachedLang: {cached_lang}, CurrentLang: {lang}");
            SearchLogger.Log("CachedData: " + cached_hint);

            // The cache is used only when it is non-empty, has a timestamp younger than 604800000
            // in TimeMgr's time units, and matches the current language.
            if (!String.IsNullOrEmpty(cached_hint) && cached_time_l != 0 && (current_time - cached_time_l) < 604800000L && cached_lang == lang)
            {
                SearchLogger.Log("Using cache condition passed! Use cached data...");
                List<string> cached_list = cached_hint.Split(",").ToList();
                SearchLogger.Log("Cache value: " + cached_list.ToJsonString());
                SearchLogger.Log("Local value: " + local_list.ToJsonString());

                // Up to three cached and three local hints are picked, with the cached ones first.
                // After duplicates are removed, the first three are kept. So cache entries win,
                // and local hints fill any gaps. Example: cache "a,b" and local picks x,y,z give
                // [a,b,x].
                cached_list = PickListItemRandomly(cached_list, NUM_VOICE_HINT_RECOMMEND_PICK);
                local_list = PickListItemRandomly(local_list, NUM_VOICE_HINT_RECOMMEND_PICK);
                cached_list.AddRange(local_list);
                cached_list = cached_list.Distinct().ToList();
                resultList = cached_list.Take(NUM_VOICE_HINT_RECOMMEND_PICK).ToList();
            }
            else
            {
                SearchLogger.Log("No Cache or Caching Condition is not satisfied!");
                SearchLogger.Log("Use Local One!");
                resultList = PickListItemRandomly(local_list, NUM_VOICE_HINT_RECOMMEND_PICK);
            }
            SearchLogger.Log("Final Mixed One: " + resultList.ToJsonString());

            // Refreshes the stored cache for later calls; it is not awaited, so the refresh does
            // not change this result.
            UtteranceRecommenderController.Instance.UpdateCustomizedVoiceHintCacheAsync(lang);
            printedVoiceHint = resultList;
            // Sharing the list means later calls return this result through the preloaded path.
            preloadedVoiceHint = printedVoiceHint;
            return true;
        }

        private string removeSpaces(string v)
        {
            // A null separator splits on whitespace, and joining the pieces removes all of it, so
            // "turn  up" becomes "turnup".
            return string.Join("", v.Split((char[])null, global::System.StringSplitOptions.RemoveEmptyEntries));
        }

        ///<summary>
        /// Method to check whether typed string is already exists within the voice hint list
        ///</summary>
        ///<param name="utterance">search utterance</param>
        ///<returns>exist or not</returns>
        public bool isThereAnyMatchedVoiceHint(string utterance)
        {
            if (printedVoiceHint == null)
            {
                return false;
            }

            for (int i = 0; i < printedVoiceHint.Count; i++)
            {
                // After removing spaces, the strings must match exactly, including case.
                if (removeSpaces(printedVoiceHint[i]) == removeSpaces(utterance))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
