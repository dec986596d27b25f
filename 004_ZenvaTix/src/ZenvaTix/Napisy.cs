/*
 * Holds the user-interface text for three numeric language ids and returns it by string key. The
 * Singleton getter builds one shared instance under a lock and calls Start. Start clears the table
 * and fills one case-insensitive dictionary per language from the three seed methods, via Put and
 * SafeAddLanguage. Get and GetOrDefault look a key up first in the language whose id is read from
 * Stale.Jezyk, then in the Polish table, and finally return the key itself or a caller-supplied
 * fallback. BuildMissingKeysReport compares the other languages against a baseline table and
 * returns a text report plus the total count of baseline keys they lack. Lookups, seeding and
 * reporting catch exceptions and answer with fallback text instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZenvaTix
{
    /// <summary>
    /// One shared translation store: int language id maps to a dictionary of key to text, and the
    /// dictionaries are rebuilt as a whole by Start rather than edited entry by entry from outside.
    /// </summary>
    public class Napisy
    {
        /// <summary>
        /// These ids key _translations and are compared with Stale.Jezyk in Get and GetOrDefault. A
        /// Stale.Jezyk value outside 1 to 3 has no table of its own, so every lookup for it drops
        /// straight to the Polish table and then to the key or fallback.
        /// </summary>
        public const int LangPolish = 1;
        public const int LangEnglish = 2;
        public const int LangArabic = 3;

        private const int DefaultLanguage = LangPolish;

        /// <summary>
        /// The single shared instance, created lazily by the Singleton getter; it stays null until
        /// that getter first runs.
        /// </summary>
        private static Napisy m_N = null;
        /// <summary>
        /// Guards the creation of m_N so that two threads which both see null at the same moment
        /// end up building one instance between them.
        /// </summary>
        private static readonly object _lock = new object();

        // O(1) lookup: language -> (key -> text)
        private readonly Dictionary<int, Dictionary<string, string>> _translations = new Dictionary<int, Dictionary<string, string>>();

        /// <summary>
        /// Double-checked creation: the instance is built at most once, and later reads skip the
        /// lock entirely.
        /// </summary>
        public static Napisy Singleton
        {
            get
            {
                // Fast path: once m_N has been set, callers return it without taking the lock.
                if (m_N == null)
                {
                    lock (_lock)
                    {
                        // Rechecked under the lock because another thread may have created and
                        // stored the instance while this one was waiting to enter.
                        if (m_N == null)
                        {
                            // Built into a local first, so m_N stays null until seeding has been
                            // attempted and is not published before Start runs.
                            Napisy n = new Napisy();
                            // Start catches its own exceptions, so this catch only matters if
                            // something still escapes it. Either way the instance is stored,
                            // possibly with some or no languages loaded, and lookups then answer
                            // with keys or fallbacks.
                            try
                            {
                                n.Start();
                            }
                            catch (Exception)
                            {
                                // Keep singleton even if init fails - Get() falls back to key.
                            }
                            // Stored after Start has returned, so within this thread the seeding
                            // happens before m_N stops being null.
                            m_N = n;
                        }
                    }
                }
                // Non-null whenever the getter returns normally, even if seeding failed, so
                // callers can use Get on it directly.
                return m_N;
            }
        }

        /// <summary>
        /// Public, so it can be called again to rebuild every table from the seeds. Each call
        /// discards the earlier dictionaries and registers three fresh ones. A failure partway
        /// through leaves only the languages registered before it, and the rest fall back to Polish
        /// or the key.
        /// </summary>
        public void Start()
        {
            try
            {
                // Empties the table so a repeat call starts from nothing. Between this line and
                // each registration below, a lookup finds no table for that language.
                _translations.Clear();

                // EN
                var en = CreateDict();
                // Each language gets its own case-insensitive dictionary, which is filled
                // completely before it is registered under its id.
                SeedEnglish(en);
                SafeAddLanguage(LangEnglish, en);

                // PL
                var pl = CreateDict();
                // Registration order does not affect lookups, because Get and GetOrDefault find
                // tables by id. Polish matters most: it is the second lookup step and the default
                // report baseline.
                SeedPolish(pl);
                SafeAddLanguage(LangPolish, pl);

                // AR
                var ar = CreateDict();
                // Registered last; a failure here still leaves the English and Polish tables in
                // place.
                SeedArabic(ar);
                SafeAddLanguage(LangArabic, ar);
            }
            catch (Exception)
            {
                // No hard failure; Get() will fall back to raw key.
            }
        }

        /// <summary>
        /// Get text for current language with fallback:
        /// 1) current language
        /// 2) Polish
        /// 3) raw key
        /// </summary>
        public string Get(string key)
        {
            // Keys compare case-insensitively, so Get("OK") and Get("ok") both return the "ok"
            // entry. Example: with Stale.Jezyk = 2 and key "table", the English table answers
            // "Table". With Stale.Jezyk = 7 no table exists, so the Polish entry is returned. An
            // unknown key such as "xyz" comes back as "xyz".
            try
            {
                // Null or empty keys are returned unchanged, so Get(null) yields null. This check
                // also keeps a null key away from TryGetValue, which throws ArgumentNullException
                // for null.
                if (string.IsNullOrEmpty(key)) return key;

                // Reused for both lookups. The out variable txt declared in the first condition
                // stays in scope for the second one, where it is filled again.
                Dictionary<string, string> langDict;

                // current language
                if (_translations.TryGetValue(Stale.Jezyk, out langDict) &&
                    langDict.TryGetValue(key, out var txt))
                    return txt;

                // fallback: Polish
                if (_translations.TryGetValue(LangPolish, out langDict) &&
                    langDict.TryGetValue(key, out txt))
                    return txt;
            }
            catch (Exception)
            {
                // ignore and fallback to key
            }

            // Reached when neither the current language nor Polish holds the key, or when a lookup
            // threw, so the caller shows the raw key as the text.
            return key;
        }

        // ----------------------------------------------------

        private static Dictionary<string, string> CreateDict()
            => new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Registers a dictionary for a language id, or replaces the existing one, so calling it
        /// twice with the same id keeps only the second dictionary. A swallowed exception leaves
        /// that language without a table, and lookups for it then fall back to Polish or the key.
        /// </summary>
        private void SafeAddLanguage(int lang, Dictionary<string, string> dict)
        {
            try
            {
                if (_translations.ContainsKey(lang))
                    _translations[lang] = dict;
                else
                    _translations.Add(lang, dict);
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// Adds or overwrites one entry, so a key seeded twice keeps its last value. Because
        /// CreateDict dictionaries ignore case, keys that differ only in letter case also overwrite
        /// each other. A null key makes ContainsKey throw; that exception is swallowed, so the
        /// entry is skipped and seeding continues.
        /// </summary>
        private static void Put(Dictionary<string, string> d, string key, string value)
        {
            try
            {
                if (d.ContainsKey(key)) d[key] = value;
                else d.Add(key, value);
            }
            catch (Exception)
            {
                // ignore
            }
        }

        // -------------------------------
        // Missing condigurations methods
        // -------------------------------
        public string BuildMissingKeysReport(out int IloscKluczy)
        {
            // Assigned before the try because an out parameter must be set on every path,
            // including the catch that returns the error text.
            IloscKluczy = 0;
            try
            {
                // Uses Polish as the baseline, so the report lists keys present in the Polish
                // table but absent from each other registered language.
                return BuildMissingKeysReport(LangPolish, out IloscKluczy);
            }
            catch (Exception) { return "Report error."; }
        }

        /// <summary>
        /// Goes through every registered language except the baseline and lists the baseline keys
        /// that language lacks. Keys that exist only in another language are not reported.
        /// IloscKluczy is the sum over all languages. Example: a baseline of 3 keys, one language
        /// missing 1 and another missing 2 gives 3. Language sections follow the enumeration order
        /// of _translations.
        /// </summary>
        public string BuildMissingKeysReport(int baselineLanguage, out int IloscKluczy)
        {
            // Set first so it is zero on the early return below. On the catch path it keeps
            // whatever count had been reached when the error happened.
            IloscKluczy = 0;
            var sb = new StringBuilder();

            try
            {
                Dictionary<string, string> baselineDict;
                // A baseline id with no table, for example 9, ends the method with this message
                // alone. No header lines are written and IloscKluczy stays 0.
                if (!_translations.TryGetValue(baselineLanguage, out baselineDict) || baselineDict == null)
                    return "Baseline language dictionary not found.";

                sb.AppendLine("== Missing translation keys report ==");
                sb.AppendLine("Baseline: " + GetLanguageName(baselineLanguage));
                sb.AppendLine();

                foreach (var kv in _translations)
                {
                    int langId = kv.Key;
                    // Skips the baseline itself, since comparing it with itself could never find a
                    // missing key.
                    if (langId == baselineLanguage) continue;

                    var targetDict = kv.Value;
                    int missingCount = 0;

                    // Each section heading shows the label and the numeric id, for example
                    // "Language: EN (id=2)".
                    sb.AppendLine("Language: " + GetLanguageName(langId) + " (id=" + langId + ")");

                    // A null dictionary counts all baseline keys as missing at once, so 120
                    // baseline keys add 120 to IloscKluczy, and one summary line is written
                    // instead of a per-key list.
                    if (targetDict == null)
                    {
                        // cały słownik nie istnieje
                        IloscKluczy += baselineDict.Count;
                        sb.AppendLine("  - entire dictionary is missing");
                        sb.AppendLine();
                        continue;
                    }

                    // ContainsKey uses the target dictionary's comparer. For CreateDict
                    // dictionaries that comparer ignores case, so a key spelled in different case
                    // in the target is treated as present.
                    foreach (var baseKv in baselineDict)
                    {
                        string key = baseKv.Key;
                        if (!targetDict.ContainsKey(key))
                        {
                            // IloscKluczy accumulates across all languages, while missingCount is
                            // reset per language and only decides whether the no-missing line is
                            // written.
                            IloscKluczy++;
                            sb.AppendLine("  - " + key);
                            missingCount++;
                        }
                    }
                    // Written when every baseline key was found, so each language section has at
                    // least one line under its heading before the blank separator.
                    if (missingCount == 0)
                        sb.AppendLine("  (no missing keys)");

                    sb.AppendLine();
                }
            }
            catch (Exception)
            {
                // Text appended before the failure stays in the returned report, followed by this
                // line, so a partial report is still returned.
                sb.AppendLine("Unexpected error while building report.");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Maps the three known ids to short labels and any other id to "LANG " plus the number, so
        /// id 4 gives "LANG 4". It feeds the report headings.
        /// </summary>
        private string GetLanguageName(int langId)
        {
            try
            {
                if (langId == LangPolish) return "PL";
                if (langId == LangEnglish) return "EN";
                if (langId == LangArabic) return "AR";
            }
            catch (Exception)
            {
                // ignore
            }

            return "LANG " + langId.ToString();
        }

        /// <summary>
        /// Get text for current language with fallback:
        /// 1) current language
        /// 2) Polish
        /// 3) fallback parameter
        /// </summary>
        public string GetOrDefault(string key, string fallback)
        {
            // Uses the same two-step lookup as Get, but a null or empty key, a miss or a caught
            // error returns fallback, and a null fallback becomes an empty string. Unlike Get, it
            // also passes over a language entry whose dictionary is null. Example:
            // GetOrDefault("missing_key", "Save") returns "Save", and GetOrDefault("missing_key",
            // null) returns an empty string.
            try
            {
                // An empty key never reaches TryGetValue here; the caller's fallback is returned
                // instead of the key, unlike in Get.
                if (string.IsNullOrEmpty(key))
                    return fallback ?? string.Empty;

                Dictionary<string, string> langDict;

                // current language
                if (_translations.TryGetValue(Stale.Jezyk, out langDict) && langDict != null &&
                    langDict.TryGetValue(key, out var txt))
                    return txt;

                // fallback: Polish
                if (_translations.TryGetValue(LangPolish, out langDict) && langDict != null &&
                    langDict.TryGetValue(key, out txt))
                    return txt;
            }
            catch (Exception)
            {
                // ignore and fallback to parameter
            }

            // Single exit for every miss, so callers of this method see their own fallback rather
            // than the lookup key.
            return fallback ?? string.Empty;
        }

        // ----------------------------------------------------
        // Seeds
        // ----------------------------------------------------

        private static void SeedEnglish(Dictionary<string, string> S)
        {
            // Fills the English table. Put catches its own errors, so one failed entry does not
            // stop the entries after it, and this outer catch only covers failures outside Put.
            try
            {
                // Each call stores one key and value. Values are returned verbatim, including
                // trailing spaces such as in "Bills " and embedded line breaks, so callers receive
                // that exact text.
                Put(S, "app_name", "ZALTARENMobile");

                Put(S, "navigation_drawer_open", "Open navigation drawer");
                Put(S, "navigation_drawer_close", "Close navigation drawer");

                Put(S, "nav_header_title", "ZALTARENMobile");
                Put(S, "nav_header_subtitle", "support@vendor.example");
                Put(S, "nav_header_desc", "Navigation header");

                Put(S, "action_settings", "Settings");
                Put(S, "action_odswiez", "Refresh dictionaries");
                Put(S, "action_sala", "Room");
                Put(S, "action_info", "About");
                Put(S, "action_log", "Log");

                Put(S, "choose_room", "Room:");
                Put(S, "bills", "Bills ");

                Put(S, "communicate", "Communication ");
                Put(S, "get", "Get ");
                Put(S, "send", "Send ");
                Put(S, "enter_server_address", "Enter valid server address ");

                // A key added to the Polish seed but not here is listed under English by
                // BuildMissingKeysReport, and Get returns the Polish text for it while English is
                // selected.
                Put(S, "btn_back", "<<");
                Put(S, "btn_close", "Close");
                Put(S, "btn_exit", "Exit");

                Put(S, "ok", "OK");
                Put(S, "all", "All ");
                Put(S, "bill_value", "Amount");
                Put(S, "btn_reload", "Reload");

                Put(S, "add_line_problem", "Line add problem");

                Put(S, "ask_close_bill", "Close the bill?");
                Put(S, "ask_storno_line", "Delete line ?");
                Put(S, "ask_storno_bill", "Delete bill ?");
                Put(S, "ask_quantity", "Attention! Is this quantity valid?");
                Put(S, "ask_price", "Attention! Is the price valid?");

                Put(S, "no_access", "No access ");

                Put(S, "add", "Add ");
                Put(S, "cancel", "Cancel ");
                Put(S, "selection_of_ingredients", "Ingredients selection ");
                Put(S, "size", "Size ");
                Put(S, "ingredients", "Ingredients ");
                Put(S, "base_ingredient", "Base ingredient, can't remove");
                Put(S, "minus", "-");
                Put(S, "zero", "0");
                Put(S, "plus", "+");
                Put(S, "description_for_kitchen", "Notes for kitchen");
                Put(S, "storno_line", "Delete line");
                Put(S, "discounts", "Discounts");
                Put(S, "guest_number", "Guest number");
                Put(S, "price", "Price:");
                // "price" and "price_" are separate keys with separate values, one with a trailing
                // colon and one without. Callers choose the form by key.
                Put(S, "price_", "Price");
                Put(S, "quantity", "Quantity:");
                Put(S, "sum", "Sum:");
                Put(S, "sequence", "Serving sequence");
                // Single-letter keys are ordinary entries. They match case-insensitively, so
                // Get("K") returns the same text as Get("k").
                Put(S, "k", "K:");
                Put(S, "g", "G:");
                Put(S, "number_of_guests", "Enter guests number");
                Put(S, "yes", "Yes");
                Put(S, "no", "No");
                Put(S, "bill_org", "Source");
                Put(S, "bill_1", "R 1");
                Put(S, "bill_2", "R 2");
                Put(S, "bill_3", "R 3");
                Put(S, "amount", "Amount:");
                Put(S, "card_expired", "Card expired");
                Put(S, "service", "Serv:");
                Put(S, "only_numbers", "Numbers only!!");
                Put(S, "choose", "Choose ");
                Put(S, "choose_fpl", "Choose pay form");
                Put(S, "choose_table", "Choose table");
                Put(S, "choose_customer", "Choose customer");
                Put(S, "new_bill", "New bill");
                Put(S, "enter_bill_notes", "Notes");
                Put(S, "bill_add_problem", "Bill add problem");
                Put(S, "line_add_problem", "Line add problem");
                Put(S, "show_ingredients", "Show ingredients");
                Put(S, "ingrediends_max_qty", "Maximum quantity reached");
                Put(S, "select_close_pay_type", "Select closing type");
                Put(S, "select_payment_form", "Select payment form");
                Put(S, "bill_divide_problem", "Bill divide problem");

                Put(S, "no_shift_opened", "No shift opened");
                // The embedded "\n" is part of the stored value, so wherever this text is shown it
                // carries a line break at that point.
                Put(S, "no_connection", "No connection.Go to settings ?\n");
                Put(S, "main_pos_not_working", "Main POS not working");
                Put(S, "device_not_added_to_pos", "Device not configured\n Go to settings ?");
                Put(S, "wrong_version", "Program is not up to date, upgrade ?");
                Put(S, "more_than_0", "Value must be bigger than 0");
                Put(S, "set_not_properly_configured", "Set not configured properly");
                Put(S, "bill_closed", "Bill closed on another device");
                Put(S, "error_downloading_update", "Transfer interrupted");
                Put(S, "error_saving_update", "File save error");
                Put(S, "error_installing_update", "Update failed");
                Put(S, "open_type", "Choose opening type");
                Put(S, "change_type", "Change opening type");
                Put(S, "update", "Update");
                Put(S, "offline", "You are offline, action unavailable");
                Put(S, "update_description", "Update download in progress...");
                Put(S, "update_downloaded", "Download completed.Click to finish intstallation.");

                Put(S, "delete_local_cache", "Delete local cache.");
                Put(S, "counted_atricles_only_online", "Articles with stock count can be added only online");
                Put(S, "stock_empty", "Stock empty");
                Put(S, "enter_vat_no", "Enter VAT NO");
                Put(S, "item", "Item");
                Put(S, "qty", "Qty");
                Put(S, "value", "Value");
                Put(S, "add_line_problem_ingredients_quantity", "Ingredients quantity out off range");
                Put(S, "bill_blocked_on_second_station", "Bill is blocked on second station");
                Put(S, "open_shift", "Do you want open the shift ?");
                Put(S, "precision_incorrect", "Incorrect sales precision");
                Put(S, "category_incorrect", "Incorrect category of item");
                // A mixed-case key; thanks to the case-insensitive comparer it is also found as
                // "required_description_empty".
                Put(S, "Required_description_empty", "Required item description is empty");
                Put(S, "no_parameters", "No parameters");
                Put(S, "no_defined_station", "There is no station defined for serial number");
                Put(S, "delay", "delay");
                Put(S, "deleting_deleted_impossible", "Deleting then deleted line is impossible");
                Put(S, "local_db_deleted_successfully", "Local database deleted successfully");
                Put(S, "serving_order", "serving order");
                Put(S, "guest_count", "Guest count");
                Put(S, "old_version_of_database", "Old version of database using this function impossible");
                Put(S, "set_in_bill", "Set for bill positions");
                Put(S, "serving_order_0", "No serving order");
                Put(S, "data_loading", "Data loading.Wait ...");
                Put(S, "upgrade_preparing", "Upgrade preparing.Wait ...");
                Put(S, "present", "present version");
                Put(S, "please_wait", "Please wait ...");

                Put(S, "guest_quantity", "Guests qty.");
                Put(S, "open_bill", "Open the bill");
                Put(S, "logout_sure", "Are you sure to log out ?");
                Put(S, "station", "Station");

                Put(S, "offline_on", "Offline mode on");
                Put(S, "no_descriptions", "No descriptions defined");
                Put(S, "add_desciption", "Add description");
                Put(S, "position_ordered", "position ordered");
                Put(S, "group", "Group positions");

                Put(S, "share_pizza", "Share pizza");
                Put(S, "void_bill", "Void bill");
                Put(S, "change_opening_type", "Change opening type");
                Put(S, "share_bill", "Share bill");
                Put(S, "preliminary_bill", "Preliminary bill");
                Put(S, "link_bills", "Link bills");
                Put(S, "select_from_list", "Select item from list");
                Put(S, "all_opr", "All ");
                Put(S, "press_again", "Press again to put the bill out");
                Put(S, "info", "New message");
                Put(S, "o", "D:");
                Put(S, "nip", "VAT ID");
                Put(S, "close_fiscal_check_without_vat_id", "Do you want to close fiscal check without VAT ID");
                Put(S, "no_defined_type_of_opening", "There is no defined opening type for table");
                Put(S, "into_2", "Into 2");
                Put(S, "into_3", "Into 3");
                Put(S, "into_4", "Into 4");
                Put(S, "back", "Back");
                Put(S, "fixed_value", "Fixed value");
                Put(S, "get_room_number", "Room number or customer name");
                Put(S, "get_transponder", "Transponder");
                Put(S, "no_guests", "No guests");
                Put(S, "limit_exceeded", "Limit exceeded");
                Put(S, "fiscal_not_allowed", "fiscal closing not allowed");
                Put(S, "comm_error", "communication error");
                Put(S, "tip", "Tip");
                Put(S, "tip_value", "Tip value");
                Put(S, "signature_ok", "Is the signature correct? ");
                Put(S, "content", "Content :");
                Put(S, "wrong_card", "Wrong card");
                Put(S, "conn_error", "Connection error");
                Put(S, "find", "test serwer connection");
                Put(S, "delete_local_db", "delete local database");
                Put(S, "load", "Save and start loading");
                Put(S, "no_prices", "No prices for this article");
                // A key containing a space is valid in these dictionaries. Callers must pass the
                // space exactly, though letter case may differ.
                Put(S, "general error", "General error");
                Put(S, "ask_value", "Attention! Is the value valid?");
                Put(S, "change_tip", "Change tip");
                Put(S, "set_tip", "Set tip :");
                Put(S, "card", "Card :");
                Put(S, "no_tip", "No tip");
                Put(S, "no_tips_defined", "No tips defined");
                Put(S, "into_guest", "For guests");
                Put(S, "over_4_positions", "More then 4 guests");
                Put(S, "do_you_want_to_use_points", "Do you want to use points ?");
                Put(S, "bill_wrong_openning_type", "bill of wrong type of opening");
                Put(S, "test_result", "Test result");
                Put(S, "delete_discount", "Delete discount");
                Put(S, "show_recipe", "Show the recipe");
                Put(S, "delete_line", "Delete line");
                Put(S, "bill_connection_error", "Bill connection error");
                Put(S, "bill_info", "Bill information");
                Put(S, "pricelist", "Pricelist");
                Put(S, "quantity_change_error", "Quantity change error");
                Put(S, "void_description_required", "Void description required");
                Put(S, "for_blind", "with poor eyesight");
                Put(S, "EAN_Reader", "EAN reader");
                Put(S, "EAN_code_incorrect", "EAN code incorrect");
                Put(S, "pizza_can_have_max_two_parts", "Pizza can have max 2 parts");
                Put(S, "guest_count_problem", "Guest count problem");
                Put(S, "bill_blocked", "bill blocked");
                Put(S, "reserved_sale", "No permissions for reserved sale");
                Put(S, "no_articles_defined", "No articles defined");
                Put(S, "full_option_need_newer_zaltaren_version", "Full option need newer ZALTAREN version");
                Put(S, "do_you_want_to_take_over_the_bill_given_by", "Do you want to take over the bill given by");
                Put(S, "list_of_unexecuted_orders_for_the_account", "List of unexecuted orders for the account");
                Put(S, "transfer_to_another_operator", "Transfer to another operator");
                Put(S, "you_cant_open_bill_you_are_not_in_shift", "You can't open bill, you are not in shift");
                Put(S, "is_api", "Is API ?");
                Put(S, "go_to_settings", "Go to settings ?");
                Put(S, "empty_transponder_data", "Empty transponder data");
                Put(S, "control_version", "Control version");
                Put(S, "invalid_softcom_response", "Invalid Softcom response");
                Put(S, "table", "Table");
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// Fills the Polish table, which is both the second lookup step in Get and GetOrDefault and
        /// the default report baseline. A key missing here is therefore never reported as missing
        /// elsewhere, and it has no Polish fallback.
        /// </summary>
        private static void SeedPolish(Dictionary<string, string> S1)
        {
            // As in the English seed, each Put swallows its own failure, so the table can end up
            // with fewer entries without this method throwing.
            try
            {
                Put(S1, "app_name", "ZALTARENMobile");

                Put(S1, "navigation_drawer_open", "Otwórz szufladę nawigacyjną");
                Put(S1, "navigation_drawer_close", "Zamknij szufladę nawigacyjną");

                Put(S1, "nav_header_title", "ZALTARENMobile");
                Put(S1, "nav_header_subtitle", "support@vendor.example");
                Put(S1, "nav_header_desc", "Navigation header");

                Put(S1, "action_settings", "Ustawienia");
                Put(S1, "action_odswiez", "Odśwież słowniki");
                Put(S1, "action_sala", "Sala");
                Put(S1, "action_info", "Informacje o wersji");
                Put(S1, "action_log", "Log");

                Put(S1, "choose_room", "Sala:");
                Put(S1, "bills", "Rachunki");

                Put(S1, "communicate", "Komunikacja");
                Put(S1, "get", "Pobierz");
                Put(S1, "send", "Wyślij");
                Put(S1, "enter_server_address", "Podaj poprawny adres serwera");

                Put(S1, "btn_back", "<<");
                Put(S1, "btn_close", "Zamknij");
                Put(S1, "btn_exit", "Wyjdź");

                Put(S1, "ok", "OK");
                Put(S1, "all", "Wszystkie");
                Put(S1, "bill_value", "Wartość");
                Put(S1, "btn_reload", "Wczytaj ponownie");

                Put(S1, "add_line_problem", "Problem dodania linijki");

                Put(S1, "ask_close_bill", "Czy na pewno zamknąć rachunek?");
                Put(S1, "ask_storno_line", "Czy na pewno usunąć linijkę?");
                Put(S1, "ask_storno_bill", "Czy na pewno usunąć rachunek?");
                Put(S1, "ask_quantity", "Uwaga! Czy podana ilość jest prawidłowa?");
                Put(S1, "ask_price", "Uwaga! Czy podana cena jest prawidłowa?");

                Put(S1, "no_access", "Brak uprawnień");

                Put(S1, "add", "Dodaj");
                Put(S1, "cancel", "Anuluj");
                Put(S1, "selection_of_ingredients", "Wybór składników");
                Put(S1, "size", "Rozmiar");
                Put(S1, "ingredients", "Składniki");
                Put(S1, "base_ingredient", "Składnik bazowy, nie mozna usunąć");
                Put(S1, "minus", "-");
                Put(S1, "zero", "0");
                Put(S1, "plus", "+");
                Put(S1, "description_for_kitchen", "Opis dla kuchni");

                Put(S1, "storno_line", "Storno linijki");
                Put(S1, "discounts", "Rabaty");
                Put(S1, "guest_number", "Numer gościa");
                Put(S1, "price", "Cena:");
                Put(S1, "price_", "Cena");
                Put(S1, "quantity", "Ilość:");
                Put(S1, "sum", "Suma:");
                Put(S1, "sequence", "Kolejność podawania");
                Put(S1, "k", "K:");
                Put(S1, "g", "G:");
                Put(S1, "number_of_guests", "Podaj ilość gości");
                Put(S1, "yes", "Tak");
                Put(S1, "no", "Nie");
                Put(S1, "bill_org", "Źródło");
                
                // The order of Put calls does not affect lookups. This key sits at a different
                // position than in the English seed and is found the same way.
                Put(S1, "get_transponder", "Transponder");
                Put(S1, "bill_1", "R 1");
                Put(S1, "bill_2", "R 2");
                Put(S1, "bill_3", "R 3");
                Put(S1, "amount", "Kwota:");
                Put(S1, "card_expired", "Karta straciła wazność");
                Put(S1, "service", "Obs:");
                Put(S1, "only_numbers", "Tylko wartości liczbowe!!");
                Put(S1, "choose", "Wybierz");
                Put(S1, "choose_fpl", "Wybierz formę płatności");
                Put(S1, "choose_table", "Wybierz stolik");
                Put(S1, "choose_customer", "Wybierz klienta");
                Put(S1, "new_bill", "Nowy rachunek");
                Put(S1, "enter_bill_notes", "Podaj opis rachunku");
                Put(S1, "bill_add_problem", "Problem dodania rachunku");
                Put(S1, "line_add_problem", "Problem dodania linijki");
                Put(S1, "show_ingredients", "Składniki wybrane");
                Put(S1, "ingrediends_max_qty", "Osiągnieto maksymalną ilość dodatków");
                Put(S1, "select_close_pay_type", "Wybierz typ zamknięcia");
                Put(S1, "select_payment_form", "Wybierz formę płatności");
                Put(S1, "bill_divide_problem", "Błąd podziału rachunku");

                Put(S1, "no_shift_opened", "Brak otwartej zmiany");
                // As in English, the trailing "\n" is stored with the text, so both languages end
                // this message with a line break.
                Put(S1, "no_connection", "Brak połączenia.Czy wyswietlić ustawienia ?\n");
                Put(S1, "main_pos_not_working", "Nie pracuje główne stanowisko bonowników");
                Put(S1, "device_not_added_to_pos", "Urządzenie niedodane do stanowiska\n Czy wyświetlić opcje?");
                Put(S1, "wrong_version", "Niezgodna wersja, czy zaktualizować?");
                Put(S1, "more_than_0", "Wartość musi być większa od 0");
                Put(S1, "set_not_properly_configured", "Nie skonfigurowano listy składników dla artykułu typu zestaw lub pizza");
                Put(S1, "bill_closed", "Rachunek został zamknięty na innym stanowisku");
                Put(S1, "error_downloading_update", "Połączenie przerwane podczas pobierania pliku");
                Put(S1, "error_saving_update", "Nie udało się zapisać pliku aktualizacji");
                Put(S1, "error_installing_update", "Aktualizacja nie powiodła się");
                Put(S1, "open_type", "Wybierz typ otwarcia");
                Put(S1, "change_type", "Zmień typ otwarcia");
                Put(S1, "update", "Aktualizacja");
                Put(S1, "offline", "Jestes offline, akcja niemożliwa");
                Put(S1, "update_description", "Pobieranie pliku aktualizacji...");
                Put(S1, "update_downloaded", "Pobrano.Kliknij, by wykonać aktualizację.");

                Put(S1, "delete_local_cache", "Usuń bazę lokalną.");
                Put(S1, "counted_atricles_only_online", "Towaru garmażerki nie można bonowac offline");
                Put(S1, "stock_empty", "Brak towaru na stanie");
                Put(S1, "enter_vat_no", "Podaj NIP");
                Put(S1, "item", "Artykuł");
                Put(S1, "qty", "Ilość");
                Put(S1, "value", "Wartość");
                Put(S1, "add_line_problem_ingredients_quantity", "Nieprawidłowa ilość składników zestawu");
                Put(S1, "bill_blocked_on_second_station", "Rachunek obsługiwany na innym stanowisku");
                Put(S1, "open_shift", "Czy chcesz otworzyć zmianę ?");
                Put(S1, "precision_incorrect", "Nieprawidłowa precyzja sprzedaży");
                Put(S1, "category_incorrect", "Nieprawidłowa kategoria artykułu");
                Put(S1, "Required_description_empty", "Nie wypełniono opisu dania");
                Put(S1, "no_parameters", "Brak parametrów");
                Put(S1, "no_defined_station", "Brak stanowiska dla numeru seryjnego");
                Put(S1, "delay", "Opóźnienie");
                Put(S1, "deleting_deleted_impossible", "Nie można usuwać usuniętych linijek");
                Put(S1, "local_db_deleted_successfully", "Baza lokalna usunięta");
                Put(S1, "serving_order", "Kolejność serw.");
                Put(S1, "guest_count", "Ilość gości");
                Put(S1, "old_version_of_database", "Stara wersja bazy danych użycie podziału pizzu niemożliwe");
                Put(S1, "set_in_bill", "Ustaw w rachunku");
                Put(S1, "serving_order_0", "Bez kolejności");
                Put(S1, "data_loading", "Pobieranie danych");
                Put(S1, "upgrade_preparing", "Przygotowanie upgrade");
                Put(S1, "present", "obecna wersja");
                Put(S1, "please_wait", "Proszę czekać");

                Put(S1, "guest_quantity", "Il.gości");
                Put(S1, "open_bill", "Otwórz rachunek");
                Put(S1, "logout_sure", "Czy na pewno wylogować ?");
                Put(S1, "station", "Stanowisko");

                Put(S1, "offline_on", "Tryb offline włączony");
                Put(S1, "no_descriptions", "Brak opisów zdefiniowanych");
                Put(S1, "add_desciption", "Dodaj opis");
                Put(S1, "position_ordered", "Pozycja zamówiona");
                Put(S1, "group", "Grupuj pozycje");

                Put(S1, "share_pizza", "Podział pizzy");
                Put(S1, "void_bill", "Storno rachunku");
                Put(S1, "change_opening_type", "Zmień typ otwarcia");
                Put(S1, "share_bill", "Podziel rachunek");
                Put(S1, "preliminary_bill", "Rachunek wstępny");
                Put(S1, "link_bills", "Połącz rachunki");
                Put(S1, "select_from_list", "Zabonuj z listy");
                Put(S1, "all_opr", "Wszyscy");
                Put(S1, "press_again", "Naciśnij ponownie aby odłożyć rachunek");
                Put(S1, "info", "Nowa wiadomość");
                Put(S1, "o", "O:");
                Put(S1, "nip", "NIP");
                Put(S1, "close_fiscal_check_without_vat_id", "Czy chcesz wydrukować paragon bez numeru NIP ?");
                Put(S1, "no_defined_type_of_opening", "Brak zdefiniowanego typu otwarcia na stolik");
                Put(S1, "into_2", "Na 2");
                Put(S1, "into_3", "Na 3");
                Put(S1, "into_4", "Na 4");
                Put(S1, "back", "Wycofaj");
                Put(S1, "fixed_value", "Wart. ustalona");
                Put(S1, "get_room_number", "Numer pokoju lub gość");
                Put(S1, "no_guests", "Brak gości");
                Put(S1, "limit_exceeded", "Przekroczony limit");
                Put(S1, "fiscal_not_allowed", "Fiskalne zamknięcie nie jest możliwe");
                Put(S1, "comm_error", "błąd komunikacji");
                Put(S1, "tip", "Napiwek");
                Put(S1, "tip_value", "Wartość napiwku");
                Put(S1, "signature_ok", "Czy podpis prawidłowy? ");
                Put(S1, "content", "Zawartość :");
                Put(S1, "wrong_card", "Nieprawidłowa karta klienta");
                Put(S1, "conn_error", "Błąd połączenia");
                Put(S1, "find", "Sprawdź połączenie z serwerem");
                Put(S1, "delete_local_db", "Usuń bazę lokalną");
                Put(S1, "load", "Zapisz i rozpocznij pracę");
                Put(S1, "no_prices", "Brak zdefiniowanej ceny w cenniku");
                // The same spaced key as in the English table, so the Polish fallback step can
                // resolve it for any language that lacks it.
                Put(S1, "general error", "Ogólny błąd operacji");
                Put(S1, "ask_value", "Uwaga! Czy podana wartość jest prawidłowa?");
                Put(S1, "change_tip", "Zmień napiwek");
                Put(S1, "set_tip", "Ustaw napiwek :");
                Put(S1, "card", "Karta :");
                Put(S1, "no_tip", "Bez napiwku");
                Put(S1, "no_tips_defined", "Brak napiwków");
                Put(S1, "into_guest", "Według gości");
                Put(S1, "over_4_positions", "Powyżej 4 gości");
                Put(S1, "do_you_want_to_use_points", "Czy chcesz zapłacić punktami ?");
                Put(S1, "bill_wrong_openning_type", "Rachunek nieprawidłowego typu otwarcia");
                Put(S1, "test_result", "Wynik testu");
                Put(S1, "delete_discount", "Anuluj rabat");
                Put(S1, "show_recipe", "Pokaż recepturę");
                Put(S1, "delete_line", "Usuń linijkę");
                Put(S1, "bill_connection_error", "Błąd połączenia rachunków");
                Put(S1, "bill_info", "Informacje o rachunku");
                Put(S1, "pricelist", "Cennik");
                Put(S1, "quantity_change_error", "Błąd zmiany ilości");
                Put(S1, "void_description_required", "Wymagany opis storna");
                Put(S1, "for_blind", "Dla słabowidzących");
                Put(S1, "EAN_Reader", "Czytnik EAN");
                Put(S1, "EAN_code_incorrect", "Nieprawidłowy kod");
                Put(S1, "pizza_can_have_max_two_parts", "Pizza może mieć max 2 części");
                Put(S1, "guest_count_problem", "Nieprawidłowa ilość gości");
                Put(S1, "bill_blocked", "Rachunek zablokowany");
                Put(S1, "reserved_sale", "Brak uprawnień do sprzedaży zastrzeżonej");
                Put(S1, "no_articles_defined", "Brak artykułów");
                Put(S1, "full_option_need_newer_zaltaren_version", "Pełna funkcjonalność bonownika wymaga nowszej wersji ZALTAREN");
                Put(S1, "do_you_want_to_take_over_the_bill_given_by", "Czy chcesz przejąć rachunek przekazy przez");
                Put(S1, "list_of_unexecuted_orders_for_the_account", "Lista niewykonanych rozkazów dla tego rachunku");
                Put(S1, "transfer_to_another_operator", "Przekaż innemu operatorowi");
                Put(S1, "you_cant_open_bill_you_are_not_in_shift", "Nie można otworzyć rachunku , nie jesteś zameldowany");
                Put(S1, "is_api", "Czy API ?");
                Put(S1, "go_to_settings", "Przejdź do ustawień ?");
                Put(S1, "empty_transponder_data", "Brak danych transpondera");
                Put(S1, "control_version", "Control version");
                Put(S1, "invalid_softcom_response", "Nieprawidłowa odpowiedź SoftCom");
                // Final entry. Once this method returns, Start registers the dictionary under
                // LangPolish.
                Put(S1, "table", "Stolik");
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// Fills the table registered under LangArabic. It is used whenever Stale.Jezyk is 3.
        /// </summary>
        private static void SeedArabic(Dictionary<string, string> S2)
        {
            // Any entry stored here is returned for id 3 whatever script its value is written in.
            // The Polish fallback applies only to keys that are absent from this table.
            try
            {
                Put(S2, "app_name", "ZALTARENMobile");

                Put(S2, "navigation_drawer_open", "فتح الشريط");
                Put(S2, "navigation_drawer_close", "اغلاق الشريط");

                Put(S2, "nav_header_title", "ZALTARENMobile");
                Put(S2, "nav_header_subtitle", "help@distributor.example");
                Put(S2, "nav_header_desc", "الشريط الاساسي");

                Put(S2, "action_settings", "الاعدادات");
                Put(S2, "action_odswiez", "تحديث");
                Put(S2, "action_sala", "الصالة");
                Put(S2, "action_info", "About");
                Put(S2, "action_log", "Log");

                Put(S2, "choose_room", "اختيار الصالة");
                Put(S2, "bills", "الفولتير");

                Put(S2, "communicate", "الاتصال");
                Put(S2, "get", "تحميل");
                Put(S2, "send", "ارسال");
                Put(S2, "enter_server_address", "عنوان السيرفر");

                Put(S2, "btn_back", "<< >");
                Put(S2, "btn_close", "اغلاق");
                Put(S2, "btn_exit", "خروج");

                Put(S2, "ok", "OK");
                Put(S2, "all", "الكل");
                Put(S2, "bill_value", "الكمية");
                Put(S2, "btn_reload", "تحميل");

                Put(S2, "add_line_problem", "خطأ اضافة مادة");

                Put(S2, "ask_close_bill", "اغلاق الفاتورة ?");
                Put(S2, "ask_storno_line", "حذف مادة؟");
                Put(S2, "ask_storno_bill", "حذف فاتورة؟");
                Put(S2, "ask_quantity", "هل الكمية صحيحة؟");
                Put(S2, "ask_price", "هل السعر صحيح؟");

                Put(S2, "no_access", "لا يوجد اتصال");

                Put(S2, "add", "اضافة");
                Put(S2, "cancel", "الغاء");
                Put(S2, "selection_of_ingredients", "اختيار المكونات");
                Put(S2, "size", "الحجم");
                Put(S2, "ingredients", "المكونات");
                // Position within the seed is irrelevant to lookups; only the key matters,
                // compared without regard to case.
                Put(S2, "get_transponder", "Transponder");
                Put(S2, "base_ingredient", "لا يمكن شطب المكونات الاساسية");
                Put(S2, "minus", "-");
                Put(S2, "zero", "0");
                Put(S2, "plus", "+");
                Put(S2, "description_for_kitchen", "وصف اضافي للمطبخ");
                Put(S2, "storno_line", "شطب الطلب");
                Put(S2, "discounts", "الخصومات");
                Put(S2, "guest_number", "رقم الزبون");
                Put(S2, "price", ":السعر");
                Put(S2, "price_", "السعر");
                Put(S2, "quantity", ":الكمية");
                Put(S2, "sum", ":المجموع");
                Put(S2, "sequence", "Serving sequenceترتيب الخدمة");
                Put(S2, "k", "K:");
                Put(S2, "g", "G:");
                Put(S2, "number_of_guests", "ادخال عدد الزبائن");
                Put(S2, "yes", "نعم");
                Put(S2, "no", "لا");
                Put(S2, "bill_org", "المصدر");

                Put(S2, "bill_1", "R 1");
                Put(S2, "bill_2", "R 2");
                Put(S2, "bill_3", "R 3");
                Put(S2, "amount", "الكمية");
                Put(S2, "card_expired", "تاريخ الصالحية للبطاقة منتهي");
                Put(S2, "service", "الخدمة");
                Put(S2, "only_numbers", "ارقام فقط؟");
                Put(S2, "choose", "اختيار");
                Put(S2, "choose_fpl", "اختيار طريقة الدفع");
                Put(S2, "choose_table", "اختيار الطاولة");
                Put(S2, "choose_customer", "اختيار الزبون");
                Put(S2, "new_bill", "فاتورة جديدة");
                Put(S2, "enter_bill_notes", "ملاحظات");
                Put(S2, "bill_add_problem", "اضافة خطأ للفاتورة");
                Put(S2, "line_add_problem", "اضافة خطأ للطلب");
                Put(S2, "show_ingredients", "اظهار المكونات");
                Put(S2, "ingrediends_max_qty", "الكمية وصلت الاحد الاقصى");
                Put(S2, "select_close_pay_type", "Select close type");
                Put(S2, "select_payment_form", "Select payment form");
                Put(S2, "bill_divide_problem", "خطأ في فصل الفاتورة");

                Put(S2, "no_shift_opened", "المناوبة غير مفتوجة");
                // The trailing "\n" is part of the stored value, as in the other two tables.
                Put(S2, "no_connection", "لا يوجد الاتصال, تاكد من الاعدادات\n");
                Put(S2, "main_pos_not_working", "الكاش الارئيسي لا يعمل");
                Put(S2, "device_not_added_to_pos", "الاعدادات غير مدخلة\n الرجاء الذهاب للاعدادات");
                Put(S2, "wrong_version", "البرنامج غير محدث, يجب التحديث");
                Put(S2, "more_than_0", "القيمة يجب ان تكون اعلى من 0");
                Put(S2, "set_not_properly_configured", "Set not configured properly");
                Put(S2, "bill_closed", "تم اغلاق الفاتورة على جهاز اخر");
                Put(S2, "error_downloading_update", "مشكلة في التحميل");
                Put(S2, "error_saving_update", "خطأ في حفظ الملف");
                Put(S2, "error_installing_update", "فشل التحديث");
                Put(S2, "open_type", "اختيار نوع فتح الفاتورة");
                Put(S2, "change_type", "تغيير نوع فتح الفاتورة");
                Put(S2, "update", "تحديث");
                Put(S2, "offline", "الجهاز غير متصل, لا يمكن العمل");
                Put(S2, "update_description", "التحديث جاري؟");
                Put(S2, "update_downloaded", "تم التحديث");

                Put(S2, "delete_local_cache", "Delete local cache.");
                Put(S2, "counted_atricles_only_online", "المواد التي تحتاج الكمية المخزنة تحتاج اتصال");
                Put(S2, "stock_empty", "لا يوجد مخزون");
                Put(S2, "enter_vat_no", "ادخال رمز الضريبة");
                Put(S2, "item", "المادة");
                Put(S2, "qty", "الكمية");
                Put(S2, "value", "القيمة");
                Put(S2, "add_line_problem_ingredients_quantity", "كمية المكونات اعلى من الحد");
                Put(S2, "bill_blocked_on_second_station", "الفاتورة مستخدة على جهاز اخر");
                Put(S2, "open_shift", "هل تريد فتح المناوبة؟");
                Put(S2, "precision_incorrect", "دقة البيع غير صحيحة");
                Put(S2, "category_incorrect", "المجموعة غير صحيحة");
                Put(S2, "Required_description_empty", "Required item description is empty");
                Put(S2, "no_parameters", "الاعدادات غير صحيحة");
                Put(S2, "no_defined_station", "لا يوجد جهار بيع بهذا الرقم");
                Put(S2, "delay", "تأخير");
                Put(S2, "deleting_deleted_impossible", "لا يمكن شطب المادة المشطوبة");
                Put(S2, "local_db_deleted_successfully", "تم شطب قاعدة البيانات المحلية تم بنجاح");
                Put(S2, "serving_order", "ترتيب الخدمة");
                Put(S2, "guest_count", "عدد الزبائن");
                Put(S2, "old_version_of_database", "نسخة قاعدة البيانت قديمة, لا يمكن الاستمرار");
                Put(S2, "set_in_bill", "Set for bill positions");
                Put(S2, "serving_order_0", "لا يوجد ترتيب للخدمة");
                Put(S2, "data_loading", "تحميل المعلومات");
                Put(S2, "upgrade_preparing", "تجهيز التحديث, امل الانتظار");
                Put(S2, "present", "النسخة الحالية");
                Put(S2, "please_wait", "امل الانتظار");

                Put(S2, "guest_quantity", "عدد الزبائن");
                Put(S2, "open_bill", "فتح فاتورة");
                Put(S2, "logout_sure", "هل تريد الخروج؟");
                Put(S2, "station", "الجهاز");

                Put(S2, "offline_on", "Offline mode on");
                Put(S2, "no_descriptions", "لا يوجد ملاحظات");
                Put(S2, "add_desciption", "اضافة ملاحظة");
                Put(S2, "position_ordered", "مادة الطلبية");
                Put(S2, "group", "مجموعة المواد المطلوبة");

                Put(S2, "share_pizza", "مشاركة البيتزا");
                Put(S2, "void_bill", "الغاء الفاتورة");
                Put(S2, "change_opening_type", "تغيير نوع فتح الفاتورة");
                Put(S2, "share_bill", "مشاركة الفاتورة");
                Put(S2, "preliminary_bill", "الفاتورة الاولية");
                Put(S2, "link_bills", "دمج الفواتير");
                Put(S2, "select_from_list", "اختيار مادة من القائمة");
                Put(S2, "all_opr", "All");
                Put(S2, "press_again", "Press again to put the bill out");
                Put(S2, "info", "New message");
                Put(S2, "o", "D:");
                Put(S2, "nip", "VAT ID");
                Put(S2, "close_fiscal_check_without_vat_id", "Do you want to close fiscal check without VAT ID");
                Put(S2, "no_defined_type_of_opening", "There is no defined opening type for table");
                Put(S2, "into_2", "Into 2");
                Put(S2, "into_3", "Into 3");
                Put(S2, "into_4", "Into 4");
                Put(S2, "back", "Back");
                Put(S2, "fixed_value", "Fixed value");
                Put(S2, "get_room_number", "Room number or customer name");
                Put(S2, "no_guests", "No guests");
                Put(S2, "limit_exceeded", "Limit exceeded");
                Put(S2, "fiscal_not_allowed", "fiscal closing not allowed");
                Put(S2, "comm_error", "communication error");
                Put(S2, "tip", "Tip");
                Put(S2, "tip_value", "Tip value");
                Put(S2, "signature_ok", "Is the signature correct? ");
                Put(S2, "content", "Content :");
                Put(S2, "wrong_card", "Wrong card");
                Put(S2, "conn_error", "Connection error");
                Put(S2, "find", "test server connection");
                Put(S2, "delete_local_db", "delete local database");
                Put(S2, "load", "Save and start loading");
                Put(S2, "no_prices", "No prices for this article");
                // The spaced key appears in all three tables, so for id 3 it is answered here
                // without the Polish fallback.
                Put(S2, "general error", "General error");
                Put(S2, "ask_value", "هل السعر صحيح؟");
                Put(S2, "change_tip", "Change tip");
                Put(S2, "set_tip", "Set tip :");
                Put(S2, "card", "Card :");
                Put(S2, "no_tip", "No tip");
                Put(S2, "no_tips_defined", "No tips defined");
                Put(S2, "into_guest", "For guests");
                Put(S2, "over_4_positions", "More then 4 guests");
                Put(S2, "do_you_want_to_use_points", "Do you want to use points ?");
                Put(S2, "bill_wrong_openning_type", "bill of wrong type of opening");
                Put(S2, "test_result", "Test result");
                Put(S2, "delete_discount", "Delete discount");
                Put(S2, "show_recipe", "Show the recipe");
                Put(S2, "delete_line", "Delete line");
                Put(S2, "bill_connection_error", "Bill connection error");
                Put(S2, "bill_info", "Bill information");
                Put(S2, "pricelist", "Pricelist");
                Put(S2, "quantity_change_error", "Quantity change error");
                Put(S2, "void_description_required", "Void description required");
                Put(S2, "for_blind", "with poor eyesight");
                Put(S2, "EAN_Reader", "EAN reader");
                Put(S2, "EAN_code_incorrect", "EAN code incorrect");
                Put(S2, "pizza_can_have_max_two_parts", "Pizza can have max 2 parts");
                Put(S2, "guest_count_problem", "مشكلة عدد الضيوف");
                Put(S2, "bill_blocked", "bill blocked");
                Put(S2, "reserved_sale", "No permissions for reserved sale");
                Put(S2, "no_articles_defined", "No articles defined");
                Put(S2, "full_option_need_newer_zaltaren_version", "Full option need newer ZALTAREN version");
                Put(S2, "do_you_want_to_take_over_the_bill_given_by", "Do you want to take over the bill given by");
                Put(S2, "list_of_unexecuted_orders_for_the_account", "List of unexecuted orders for the account");
                Put(S2, "transfer_to_another_operator", "Transfer to another operator");
                Put(S2, "you_cant_open_bill_you_are_not_in_shift", "You can't open bill, you are not in shift");
                Put(S2, "is_api", "Is API ?");
                Put(S2, "go_to_settings", "Go to settings ?");
                Put(S2, "empty_transponder_data", "Empty transponder data");
                Put(S2, "control_version", "Control version");
                Put(S2, "invalid_softcom_response", "Invalid Softcom response");
                // Final entry. Once this method returns, Start registers the dictionary under
                // LangArabic and the rebuild is complete.
                Put(S2, "table", "Table");
            }
            catch (Exception)
            {
                // ignore
            }
        }
    }
}
