/*
 * Resolves concept codes to patient-facing titles and texts for one locale, and keeps the results
 * in a process-wide two-level cache that every Cache instance shares. GetDescriptionsForPatient
 * first serves what it can under a read lock. It then takes the write lock, sends every missed
 * code to GetConceptsDescription and stores the new entries. GetConceptsDescription makes two
 * calls through the injected interface: a concept search that gives each code a title and a
 * concept key, then a description lookup by those keys whose "patient" fields fill in the text.
 * Most failures come back through the response Alert instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UMKBCoreAPI.Interfaces;
using UMKBCoreAPI.Models.Api.Responses;
using UMKBCoreAPI.Models.Api.Responses.Anj;
using UMKBCoreAPI.Models.Api.Requests.Anj;
using SMDescriptions.Models.Shared;
using SMDescriptions.Models.Responses;
using SMDescriptions.Models.Requests;
using UMKBCoreAPI.Models.Api.Requests.Umkb;
using UMKBCoreAPI.Models.Api.Responses.Umkb;
using UMKBCoreAPI.Models.DataBase;
using UMKBCoreAPI.Models.Enums;

namespace SMDescriptions.Methods
{
    public class Cache
    {
        /// <summary>
        /// Both remote calls go through this. The public method contains no await, so both calls
        /// run synchronously on the caller's thread.
        /// </summary>
        private IUmkbApiInterface _umkb;

        public Cache(IUmkbApiInterface apiInterface)
        {
            _umkb = apiInterface;
        }

        /// <summary>
        /// Milliseconds to wait for either lock. On timeout the request gets a 408 alert instead of
        /// blocking.
        /// </summary>
        private static int _timeOut = 500;
        /// <summary>
        /// Static, so one lock guards the cache across all instances. Readers share it; the fill
        /// phase holds it exclusively.
        /// </summary>
        private static ReaderWriterLockSlim _cacheLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Maps locale, then lowercase code, to an item. Only items with non-empty Text are added,
        /// and entries are never removed or refreshed.
        /// </summary>
        private static Dictionary<string, Dictionary<string, TextItem>> _cache = new Dictionary<string, Dictionary<string, TextItem>>();

        /// <summary>
        /// Returns an item for each distinct code, either cached or freshly fetched. Codes the
        /// fetch could not resolve get an empty TextItem, unless the fetch returned no texts at
        /// all; then they are left out.
        /// </summary>
        public async Task<ResponseDescriptionsByCodes> GetDescriptionsForPatient(RequestDescriptionsByCodes request)
        {
            // A null request yields a default response; otherwise the requested language is echoed
            // back.
            var response = request == null ? new ResponseDescriptionsByCodes() : new ResponseDescriptionsByCodes { ActiveLanguage = request.ActiveLanguage };
            if (request == null || request.Codes == null || request.Codes.Count == 0)
            {
                return response;
            }
            var locale = request.ActiveLanguage;
            // Drops null or empty codes, lowercases the rest and removes duplicates, e.g. ["K21",
            // "k21", ""] becomes {"k21"}. Every cache key and response key uses this form.
            var codes = new HashSet<string>(request.Codes.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.ToLower()));
            if (codes.Count == 0)
            {
                return response;
            }
            var otherConcepts = new List<string>();
            // Read phase: fills hits and collects misses. If the lock is not obtained in time,
            // nothing is collected and the write phase is skipped as well.
            if (_cacheLock.TryEnterReadLock(_timeOut))
            {
                try
                {
                    // A null locale makes this lookup throw, which is caught below and reported as
                    // a 500 alert.
                    if(_cache.TryGetValue(locale, out var localesTexts))
                    {
                        foreach (var code in codes)
                        {
                            if (localesTexts.ContainsKey(code))
                            {
                                response.Texts.Add(code, localesTexts[code]);
                            }
                            else
                            {
                                otherConcepts.Add(code);
                            }
                        }
                    }
                    else
                    {
                        otherConcepts.AddRange(codes);
                    }
                }
                catch (Exception e)
                {
                    response.Alert = new Alert { Code = "500", Level = "error", Message = "GetUMKBInfo.Services.TextByCode.GetAsync: " + e.Message };
                }
                finally
                {
                    _cacheLock.ExitReadLock();
                }
            }
            else
            {
                response.Alert = new Alert { Code = "408", Level = "error", Message = "GetUMKBInfo.Services.TextByCode.GetAsync: Server is overloaded" };
            }
            // The write phase runs only when there are misses and the alert code is still "200",
            // so a read timeout or a read error ends the request here.
            if (otherConcepts.Count > 0 && "200".Equals(response.Alert.Code))
            {
                // The write lock is held across both remote calls, so other requests wait, up to
                // the timeout, until those calls return. Misses are re-fetched even if another
                // request cached them in between; the ContainsKey checks keep Add from throwing.
                if (_cacheLock.TryEnterWriteLock(_timeOut))
                {
                    try
                    {
                        if (!_cache.ContainsKey(locale))
                        {
                            _cache.Add(locale, new Dictionary<string, TextItem>());
                        }
                        var otherConceptsDescriptions = GetConceptsDescription(otherConcepts, locale);
                        // A fetch error is passed on, but any texts the fetch did return are still
                        // used below.
                        if (!"200".Equals(otherConceptsDescriptions.Alert.Code))
                        {
                            response.Alert = otherConceptsDescriptions.Alert;
                        }
                        if (otherConceptsDescriptions != null && otherConceptsDescriptions.Texts != null && otherConceptsDescriptions.Texts.Count > 0)
                        {
                            // Walks all requested codes. Codes served from the cache were not
                            // fetched, so they take the else branch and keep their existing entry.
                            foreach (var code in codes)
                            {
                                if (otherConceptsDescriptions.Texts.ContainsKey(code))
                                {
                                    // Items with empty Text stay out of the cache, so codes
                                    // without a patient description are fetched again on every
                                    // request.
                                    if (!_cache[locale].ContainsKey(code) && !string.IsNullOrEmpty(otherConceptsDescriptions.Texts[code].Text))
                                    {
                                        _cache[locale].Add(code, otherConceptsDescriptions.Texts[code]);
                                    }
                                    if (!response.Texts.ContainsKey(code))
                                    {
                                        response.Texts.Add(code, otherConceptsDescriptions.Texts[code]);
                                    }
                                    else
                                    {
                                        response.Texts[code] = otherConceptsDescriptions.Texts[code];
                                    }
                                }
                                else
                                {
                                    if(!response.Texts.ContainsKey(code))
                                    {
                                        response.Texts.Add(code, new TextItem());
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        response.Alert = new Alert { Code = "500", Level = "error", Message = "GetUMKBInfo.Services.TextByCode.GetAsync: " + e.Message };
                    }
                    finally
                    {
                        _cacheLock.ExitWriteLock();
                    }
                }
                else
                {
                    response.Alert = new Alert { Code = "408", Level = "error", Message = "GetUMKBInfo.Services.TextByCode.GetAsync: Server is overloaded" };
                }
            }
            return response;
        }

        /// <summary>
        /// Builds items in two steps: the concept search gives the title and key, and the
        /// description lookup fills Text. On an upstream error or null result it returns an empty
        /// Texts; on an exception it returns whatever texts were built so far.
        /// </summary>
        private ResponseDescriptionsByCodes GetConceptsDescription(IEnumerable<string> codes, string locale)
        {
            var response = new ResponseDescriptionsByCodes { ActiveLanguage = locale };
            var codesLatin = codes.ToList();
            var texts = new Dictionary<string, TextItem>();
            var idLibs = new Dictionary<ulong, List<string>>();
            try
            {
                // Result[i] is read as the matches for codesLatin[i], so the result order must
                // follow the request order. Only the first match of each code is used.
                var conceptsResp = _umkb.Anj.SearchConceptList(new RequestSearchConceptList
                {
                    Libs = new HashSet<ushort> { 71 },
                    Texts = codesLatin,
                    Chain = 3,
                    Deep = -2,
                    Greedy = 3,
                    LetterSearch = 0,
                    Secondary = 0,
                    Locale = locale,
                    IsLocaleDefault = true
                });
                // The upstream Alert object is reused, and its Message is prefixed in place.
                if (conceptsResp.Alert != null && conceptsResp.Alert.Code != "200")
                {
                    response.Alert = conceptsResp.Alert;
                    response.Alert.Message = "Core.SearchConceptList: " + response.Alert.Message;
                    return response;
                }
                if (conceptsResp.Result == null)
                {
                    response.Alert = new Alert { Code = "500", Level = "error", Message = "Core.SearchConceptList: Return NULL" };
                    return response;
                }
                // Codes past the end of the result, or with no match, get no entry.
                for (int i = 0; i < conceptsResp.Result.Count; i++)
                {
                    if (conceptsResp.Result[i] != null && conceptsResp.Result[i].Count > 0 && !texts.ContainsKey(codesLatin[i]))
                    {
                        texts.Add(codesLatin[i], new TextItem { Title = conceptsResp.Result[i][0].Name });
                        // Key packs id and library as id * 10000 + lib, e.g. id 42 in lib 71 gives
                        // 420071; the description lookup below must build it the same way. Codes
                        // matching the same concept share its key.
                        ulong idLib = conceptsResp.Result[i][0].Id * 10000u + conceptsResp.Result[i][0].Lib;
                        if (!idLibs.ContainsKey(idLib))
                        {
                            idLibs.Add(idLib, new List<string>());
                        }
                        idLibs[idLib].Add(codesLatin[i]);
                    }
                }
                if (idLibs.Count > 0)
                {
                    // Requests descriptions for every distinct packed key in one call.
                    ResponseGetDescriptionsDB descriptionsResp = _umkb.Umkb.GetDescriptionsDB(new RequestKeyLibIds { Locale = locale, LongIds = idLibs.Keys.ToList(), ResponseTypeID = ResponseTypeID.ShortList });
                    if (descriptionsResp.Alert != null && descriptionsResp.Alert.Code != "200")
                    {
                        response.Alert = descriptionsResp.Alert;
                        response.Alert.Message = "Core.GetDescriptionsDB: " + response.Alert.Message;
                        return response;
                    }
                    if (descriptionsResp.Result == null)
                    {
                        response.Alert = new Alert { Code = "500", Level = "error", Message = "Core.GetDescriptionsDB: Return NULL" };
                        return response;
                    }
                    foreach (var group in descriptionsResp.Result)
                    {
                        foreach (FieldsDescriptions description in group)
                        {
                            // Only the "patient" field is kept. If several patient fields map to
                            // one key, the last one wins.
                            if ("patient".Equals(description.Field))
                            {
                                // MasterId is matched against the concept Id returned by the
                                // search.
                                ulong key = description.MasterId * 10000u + description.Lib;
                                if (idLibs.ContainsKey(key))
                                {
                                    foreach (var code in idLibs[key])
                                    {
                                        // Every code grouped under the key receives the same text.
                                        texts[code].Text = description.Text;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                response.Alert = new Alert { Code = "500", Level = "error", Message = "GetUMKBInfo.Services.TextByCode.GetConceptsDescription: " + e.Message };
            }
            // Reached both on success and after a caught exception.
            response.Texts = texts;
            return response;
        }
    }
}
