/*
 * Turns a raw JSON voice-search payload into a search request body and a set of read-only results:
 * caller, flags, keyword, parallel field and keyword lists, conversation ID and domain. The string
 * constructor parses the payload and copies the top-level flags. It then flattens "search_terms"
 * and the optional "search_quavilor_internal_terms" into one dictionary, prefixing each key with
 * an insertion counter so repeated field names can coexist. GenerateVoiceQueryUsingTerms walks
 * those entries: it pulls out control values, renames and normalizes the rest into AND fields, and
 * builds either a title-only body or a combined body with an optional OR award query. Every getter
 * substitutes a default for a value that was never set, so callers can read them after any
 * constructor path.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.VoiceInteraction.Resoutceparser;
using System.Runtime.Serialization.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Tizen.TV.Service.CommonSearch
{
    public class VoiceQueryGenerator
    {
        /// <summary>
        /// Stays null unless the constructor reaches generation; searchQueryBody then returns an
        /// empty string.
        /// </summary>
        VoiceQueryBody vqb = null;

        private bool? isPlayUtteranceValue = null;
        public bool isPlayUtterance
        {
            // Unlike the other flags, an unset value is logged as a warning before false is
            // returned; a value set from an "is_play_utterance" term is returned as is.
            get
            {
                bool isPUValue = isPlayUtteranceValue ?? false;
                if (isPlayUtteranceValue != null)
                {
                    return isPUValue;
                }
                else
                {
                    SearchLogger.Log("[Warning] isPlayUtterance Value is not set!");
                    return false;
                }
            }
        }

        /// <summary>
        /// Only ever set to true, from the top-level "is_fallback" entry compared
        /// case-insensitively with "true"; any other value leaves it unset, which reads as false.
        /// </summary>
        private bool? isFallbackValue = null;
        public bool isFallback
        {
            get
            {
                return isFallbackValue ?? false;
            }
        }

        /// <summary>
        /// Set the same way as isFallbackValue, from the top-level "is_vps" entry.
        /// </summary>
        private bool? isVPSValue = null;
        public bool isVPS
        {
            get
            {
                return isVPSValue ?? false;
            }
        }

        /// <summary>
        /// Set only by the exact strings "True" or "False" in an "is_fullscreen_needed" term, so
        /// unlike is_fallback the match is case-sensitive; any other text leaves it unset.
        /// </summary>
        private bool? isFullscreenNeededValue = null;
        public bool isFullscreenNeeded
        {
            get
            {
                return isFullscreenNeededValue ?? false;
            }
        }

        /// <summary>
        /// Set to the "utterance" term's text whenever generation runs, and left empty when no
        /// utterance term was given.
        /// </summary>
        private string searchKeywordValue = null;
        public string searchKeyword
        {
            get
            {
                return searchKeywordValue ?? "";
            }
        }

        private string searchFullUtteranceValue = null;
        public string searchFullUtterance
        {
            get
            {
                return searchFullUtteranceValue ?? "";
            }
        }

        private string searchCallerValue = null;
        public string searchCaller
        {
            get
            {
                return searchCallerValue ?? "";
            }
        }

        public string searchQueryBody
        {
            // Serializes vqb again on every read; the string is not cached.
            get
            {
                if (vqb == null)
                {
                    return "";
                }
                return this.vqb.getSerializedJSONString();
            }
        }

        private string conversationIDValue = null;
        public string conversationID
        {
            get
            {
                return conversationIDValue ?? "";
            }
        }

        private string domainValue = null;
        public string domain
        {
            get
            {
                // Falls back to "all" unless a non-empty internal domain was read; both body
                // builders read this property, so domainValue must be set before generation, which
                // the constructor does.
                return domainValue ?? "all";
            }
        }

        private List<string> searchParamsValue = null;
        public List<string> searchParams
        {
            get
            {
                // When unset, each read returns a new empty list, so adding to it stores nothing.
                return searchParamsValue ?? new List<string>();
            }
        }

        private List<string> searchKeywordsValue = null;
        public List<string> searchKeywords
        {
            get
            {
                return searchKeywordsValue ?? new List<string>();
            }
        }

        public VoiceQueryGenerator()
        {

        }

        public VoiceQueryGenerator(string searchTermRaw)
        {
            // If parsing yields null, nothing is set and every getter returns its default.
            SafeJsonElement jObject = SafeJsonElement.Parse(searchTermRaw);
            if (jObject != null)
            {
                // Caller Handling Example : # assistant_id : 1234         => search call from 1234 assistant_id
                // Caller Handling Example : # assistant_id : video_player => search call from mediaplayer

                if (jObject.ContainsKey("assistant_id"))
                {
                    // caller assistant id exists
                    searchCallerValue = jObject["assistant_id"].ToString();
                }

                if (jObject.ContainsKey("is_fallback"))
                {
                    // isFallback check
                    if (jObject["is_fallback"].ToString().ToLowerInvariant() == "true")
                    {
                        isFallbackValue = true;
                    }
                }

                if (jObject.ContainsKey("is_vps"))
                {
                    // isVPS check
                    if (jObject["is_vps"].ToString().ToLowerInvariant() == "true")
                    {
                        isVPSValue = true;
                    }
                }

                // A "search_terms" value that is not an array, or is empty, ends the constructor
                // before generation: the body stays null and the lists stay unset, although the
                // caller and flags already read remain.
                if (jObject.ContainsKey("search_terms"))
                {
                    // If Search Terms are received
                    if (!jObject["search_terms"].IsArray || jObject["search_terms"].Count == 0)
                    {
                        
                        return;
                    }
                    SafeJsonElement searchTermsArray = jObject["search_terms"];

                    // Keys look like "0|||title" and "1|||title": the prefix is the dictionary's
                    // count at insertion time, so a repeated field name still gets a distinct key
                    // and Add does not throw on it.
                    Dictionary<string, string> terms = new Dictionary<string, string>();

                    // Search terms are consist of array of 2-depth objects ( Field/Keyword )
                    for(int i=0; i<searchTermsArray.Count; i++)
                    {
                        terms.Add(MakeUniqueKeyValue(Convert.ToString(terms.Count), searchTermsArray[i]["field"].ToString()), searchTermsArray[i]["keyword"].ToString());
                    }

                    // Internal terms continue the same counter, so with two search terms the first
                    // internal term gets the prefix "2"; the count test on search_terms always
                    // holds here because an empty array returned earlier.
                    if (jObject.ContainsKey("search_quavilor_internal_terms") 
                        && jObject["search_quavilor_internal_terms"].IsArray 
                        && jObject["search_terms"].Count > 0)
                    {
                        SafeJsonElement interalTermArray = jObject["search_quavilor_internal_terms"];
                        for (int i = 0; i < interalTermArray.Count; i++)
                        {
                            terms.Add(MakeUniqueKeyValue(Convert.ToString(terms.Count), interalTermArray[i]["field"].ToString()), interalTermArray[i]["keyword"].ToString());
                        }
                    }

                    // The internal domain is only read on this path, and an empty value is ignored
                    // so the getter keeps returning "all".
                    if (jObject.ContainsKey("search_quavilor_internal_domain"))
                    {
                        var domain = jObject["search_quavilor_internal_domain"].ToString();
                        if (!string.IsNullOrEmpty(domain))
                            domainValue = domain;
                    }
                    // With Given Terms, make query by condition
                    GenerateVoiceQueryUsingTerms(terms);
                }
            }
        }

        /// <summary>
        /// Reads each prefixed term, records control values in the backing fields, and turns the
        /// remaining terms into query fields. It then builds vqb either as a title-only fallback or
        /// as an outer AND over the field query and the award query.
        /// </summary>
        private void GenerateVoiceQueryUsingTerms(Dictionary<string, string> terms)
        {
            List<VoiceQueryBody.Field> optionalFields = new List<VoiceQueryBody.Field>();

            // The lists are replaced here, so from this point the getters return these stored
            // lists rather than fresh empty ones.
            searchParamsValue = new List<string>();
            searchKeywordsValue = new List<string>();

            // mainParamCount counts title, cast and genre fields, and subParamCount counts every
            // other field plus the award marker; only whether both stay zero affects the result,
            // by choosing the title-only fallback.
            int mainParamCount = 0;
            int subParamCount = 0;

            string possibleKeyword = "";

            bool useAward = false;

            foreach (KeyValuePair<string, string> entry in terms)
            {
                VoiceQueryBody.Field query = null;
                string key = "";
                string value = "";

                if (entry.Key != null)
                {
                    // Strips the counter prefix, e.g. "3|||from" becomes "from"; only the text
                    // between the first and second "|||" is kept.
                    key = GetOriginalKeyValue(entry.Key);
                }
                if (entry.Value != null)
                {
                    value = entry.Value;
                }
                
                switch (key)
                {
                    // The four control keys below set state only and leave query null, so they add
                    // no field to the body or to the lists.
                    case "is_fullscreen_needed":
                        if (value == "True")
                        {
                            isFullscreenNeededValue = true;
                        }
                        else if(value == "False")
                        {
                            isFullscreenNeededValue = false;
                        }
                        break;

                    case "is_play_utterance":
                        if (value == "True")
                        {
                            isPlayUtteranceValue = true;
                        }
                        else if (value == "False")
                        {
                            isPlayUtteranceValue = false;
                        }
                        break;

                    case "utterance":
                        possibleKeyword = value;
                        searchFullUtteranceValue = value;
                        break;

                    case "conversation_id":
                        conversationIDValue = value;
                        break;

                    default:
                        // Any key not handled above becomes a field: some are renamed or
                        // normalized first, and the rest pass through unchanged.
                        if (key == "app_name")
                        {
                            key = "content_source";
                        }
                        else if (key == "from" || key == "to")
                        {
                            // "from" and "to" become "from_release_date" and "to_release_date",
                            // and the value keeps only the text before the first "T", e.g.
                            // "abcTdef" becomes "abc"; a value without "T" is unchanged.
                            key += "_release_date";
                            value = value.Split("T")[0];
                        }
                        else if (key == "content_type")
                        {
                            // Synonyms are folded to lower-case "show", "movie" or "youtube"; any
                            // unlisted value is kept as given.
                            switch(value)
                            {
                                case "TV":
                                case "TVShow":
                                case "Show":
                                case "show":
                                    value = "show";
                                    break;
                                case "Movie":
                                case "movie":
                                    value = "movie";
                                    break;
                                case "YouTube":
                                    value = "youtube";
                                    break;
                            }
                        }
                        else if (key == "award" && value == "award")
                        {
                            useAward = true;
                            subParamCount++;
                            break;
                        }
                        
                        // Search With Param Keyword
                        // if Title or Cast is Searched -> count++ (AND QUERY)
                        // if there are no title/cast keyword, count is positioned at 0, where no one value is upper than 0.
                        if (Array.FindIndex(new string[] { "title", "cast", "genre" },
                            (item) =>
                            {
                                return item == key;
                            }) >= 0)
                        {
                            mainParamCount++;
                        }
                        else
                        {
                            subParamCount++;
                        }

                        query = new VoiceQueryBody.Field { field = key, keyword = value };

                        break;
                }
                // The three lists grow together, so index i in searchParams and searchKeywords
                // describes the same field as optionalFields[i].
                if (query != null)
                {
                    optionalFields.Add(query);
                    searchParamsValue.Add(query.field);
                    searchKeywordsValue.Add(query.keyword);
                }
            }

            // Use Given Raw Value into Keyword when only fullscreen, playutterance is included and there is no title/cast/genre query
            if (mainParamCount == 0 && subParamCount == 0)
            {
                searchKeywordValue = possibleKeyword;

                // save parameter & keyword
                searchParamsValue.Add("title");
                searchKeywordsValue.Add(possibleKeyword);

                vqb = makeTitleVoiceQuery(possibleKeyword);

                SearchLogger.Log("Search Keyword: " + searchKeywordValue);
                SearchLogger.Log("No Param Value -> Make POST OR Query!");
                return;
            }

            // The field AND query comes first and the award OR query second, and the outer AND
            // joins them; a payload holding only the award marker yields a body with just the OR
            // query.
            List<VoiceQueryBody.Query> queries = new List<VoiceQueryBody.Query>();

            // Include AND query for parameter
            if (optionalFields.Count > 0)
            {
                queries.Add(new VoiceQueryBody.Query
                {
                    condition = "AND",
                    fields = optionalFields.ToArray()
                });
            }

            // Include named award as OR query
            // e.g.) SearchQuery == [emmy, award]
            // [emmy, award] + [tonyawards, goldenglobes, etc...]
            if (useAward)
            {
                // Each name in VoiceConstants.NAMED_AWARDS becomes its own "award" field, so the
                // OR matches any one of them.
                List<VoiceQueryBody.Field> awardFields = new List<VoiceQueryBody.Field>();

                foreach (string entry in VoiceConstants.NAMED_AWARDS)
                {
                    awardFields.Add(new VoiceQueryBody.Field
                    {
                        field = "award",
                        keyword = entry
                    });
                }

                queries.Add(new VoiceQueryBody.Query
                {
                    condition = "OR",
                    fields = awardFields.ToArray()
                });
            }

            // save searchKeyword ( It is called when Empty Search keyword used )
            searchKeywordValue = possibleKeyword;

            SearchLogger.Log("Search Keyword: " + searchKeywordValue);

            VoiceQueryBody vq = new VoiceQueryBody
            {
                search = new VoiceQueryBody.Search
                {
                    condition = "AND",
                    domain = domain,
                    intent = "search_general",
                    queries = queries.ToArray()
                }
            };

            // set Voice Query Body
            vqb = vq;
            SearchLogger.Log("-- Generated Body: " + vqb.getSerializedJSONString());
        }

        /// <summary>
        /// Builds one AND query with a single title field and wraps it in the same outer search
        /// shape as the combined body, including the current domain.
        /// </summary>
        private VoiceQueryBody makeTitleVoiceQuery(string possibleKeyword)
        {
            VoiceQueryBody vq = new VoiceQueryBody();

            List<VoiceQueryBody.Query> queries = new List<VoiceQueryBody.Query>();

            List<VoiceQueryBody.Field> titleFields = new List<VoiceQueryBody.Field>();

            titleFields.Add(new VoiceQueryBody.Field
            {
                field = "title",
                keyword = possibleKeyword
            });

           queries.Add(new VoiceQueryBody.Query
            {
                condition = "AND",
                fields = titleFields.ToArray()
            });

            vq.search = new VoiceQueryBody.Search
            {
                condition = "AND",
                domain = domain,
                intent = "search_general",
                queries = queries.ToArray()
            };

            return vq;
        }

        /// <summary>
        /// Paired with GetOriginalKeyValue: this joins the counter and field name with "|||", and
        /// that method splits them again.
        /// </summary>
        private string MakeUniqueKeyValue(string uniqueKey, string originalKeyValue)
        {
            return uniqueKey + "|||" + originalKeyValue;
        }

        private string GetOriginalKeyValue(string uniqueKeyValue)
        {
            // Returns the segment after the first "|||"; a field name that itself contained "|||"
            // would lose everything from its own separator onward.
            return uniqueKeyValue.Split("|||")[1];
        }
    }
}
