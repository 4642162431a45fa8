/*
 * Gathers a snapshot of the installed program and of each backup plan, then posts it to a
 * configured web address as one form field. SendInformation is the only public entry point. It
 * calls the private getters, most of which catch their own failures and fall back to an empty or
 * default value, so a failing source shortens the report instead of stopping it.
 * GetPlanInformation walks the given message sink controllers and reads each one's settings file,
 * SQLite manifest and processing rules into a PlanInformation, whose GetXMLString supplies one
 * Plan element per controller. The upload goes through WebClientNoKeepAlive, which turns off HTTP
 * keep-alive on each HTTP request it builds.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Collections.Specialized;
using System.Text;

using DevComponents.DotNetBar;

using Galvilix.DataClad;
using Galvilix.DataClad.DataAccess;
using Galvilix.Utility;

namespace Galvilix.BMU.Tools
{
	
	/// <summary>
	/// Holds one web client for its whole lifetime, so every call to SendInformation reuses the
	/// same client and its header collection.
	/// </summary>
	public class LogPlanInformationManager
	{
        /// <summary>
        /// Reused across sends; SendInformation clears its headers before each upload so none carry
        /// over from an earlier one.
        /// </summary>
        private WebClientNoKeepAlive mWebClient;
        /// <summary>
        /// Target of the POST, read once in the constructor from the LogPlanInformation section of
        /// the global config; the built-in default is used only when that setting is absent.
        /// </summary>
        private string mURL = string.Empty;

		public LogPlanInformationManager()
		{
            mURL = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.GlobalConfig, "LogPlanInformation", "URL", "http://stats.example/php/PlanInformation.php");
            mWebClient = new WebClientNoKeepAlive();
		}

        #region Get System Information

        /// <summary>
        /// Reads the registration value from the registry as a string of DateTime ticks. A missing
        /// value defaults to "0", and a non-string or non-numeric value is caught and leaves 0, so
        /// all of these give an empty string.
        /// </summary>
        private string GetRegistrationDate()
        {
            long date = 0;
            try
            {
                date = Convert.ToInt64((string)RegistryConfigInfo.Instance.GetValue("RegistrationDate", "0"));
            }
            catch { };

            if (date == 0)
                return string.Empty;

            DateTime purchaseDate = new DateTime(date);
            // The quoted dashes are literal, so the culture's date separator cannot replace them
            // and the text always has the year-month-day form with dashes.
            return purchaseDate.ToString("yyyy'-'MM'-'dd");
        }

        /// <summary>
        /// Falls back to a single space, not an empty string, when the setting is missing; this
        /// getter has no try block of its own.
        /// </summary>
        private string GetESellerId()
        {
            return ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.GlobalConfig, "eSellerate", "eSellerId", " ");
        }

        /// <summary>
        /// Any exception from VersionInfo leaves the empty string, which is sent as an empty OEM
        /// element.
        /// </summary>
        private string GetBuildType()
        {
            string oem = string.Empty;

            try
            {
                oem = VersionInfo.GetBuildType();
            }
            catch { };
            return oem;
        }

        /// <summary>
        /// Same pattern as GetBuildType: any failure gives an empty ProductVersion element.
        /// </summary>
        private string GetBuildVersion()
        {
            string productVersion = string.Empty;

            try
            {
                productVersion = VersionInfo.GetBuildVersion();
            }
            catch { };

            return productVersion;
        }

        /// <summary>
        /// A failed detection keeps OSType.Unknown, and any type without a case below also reports
        /// "Unknown", so the OS element is never empty.
        /// </summary>
        private string GetOS()
        {
            string os = string.Empty;
            OSVersion.OSType type = OSVersion.OSType.Unknown;

            try
            {
                type = OSVersion.GetOSVersion();
            }
            catch { };

            switch (type)
            {
                case OSVersion.OSType.WinXP:
                    os = "WinXP";
                    break;
                case OSVersion.OSType.WinVista:
                    os = "WinVista";
                    break;
                case OSVersion.OSType.WinME:
                    os = "WinME";
                    break;
                case OSVersion.OSType.Win98:
                    os = "Win98";
                    break;
                case OSVersion.OSType.Win95:
                    os = "Win95";
                    break;
                case OSVersion.OSType.Win2000:
                    os = "Win2000";
                    break;
                default:
                    os = "Unknown";
                    break;
            }

            return os;
        }

        /// <summary>
        /// Counts every .xml file anywhere below the instance directory, subfolders included. This
        /// count does not depend on the controllers passed to GetPlanInformation, so PlanCount and
        /// the number of Plan elements come from different sources.
        /// </summary>
        private int GetNumPlans()
        {
            int count = 0;

            try
            {
                
                string instanceDirectory = ConfigManager.Instance.InstanceDir;
                if (instanceDirectory != null && Directory.Exists(instanceDirectory))
                {
                    string[] planFiles = Directory.GetFiles(instanceDirectory, "*.xml", SearchOption.AllDirectories);
                    count = planFiles.Length;
                }
                else
                {
                    // A null or missing directory is logged at verbose level and gives 0; an
                    // exception from the file search is logged as an error and also gives 0.
                    DBG.VERBOSE("LogPlanInformationManager::GetNumPlans() - " + instanceDirectory);
                    count = 0;
                }
            }
            catch (Exception e)
            {
                DBG.ERROR("UpdateMetricManager::GetNumPlans - " + e.ToString());
                count = 0;
            }
            return count;
        }

        #endregion

        #region Get Plan Information

        /// <summary>
        /// Applies string.Replace to each element and writes the result back into the same array,
        /// which is then returned, so the caller's array is changed in place. With "*." and "", a
        /// pattern such as "*.jpg" becomes "jpg", the bare extension form the manifest counts are
        /// given here.
        /// </summary>
        private string[] ReplaceSubstringInStringArray(string[] stringArray, string stringToReplace, string replacementString)
        {
            for (int i = 0; i < stringArray.Length; i++)
            {
                stringArray[i] = stringArray[i].Replace(stringToReplace, replacementString);
            }

            return stringArray;
        }

        /// <summary>
        /// Returns a new array holding first's elements followed by second's, and neither input is
        /// changed. For lengths 3 and 2 the result has 5 elements, and second starts at index 3.
        /// </summary>
        private string[] CombineStringArrays(string[] first, string[] second)
        {
            string[] combined = new string[first.Length + second.Length];
            first.CopyTo(combined, 0);
            second.CopyTo(combined, first.Length);
            return combined;
        }

        /// <summary>
        /// Builds one PlanInformation per controller, in the controllers' order. The whole body
        /// sits in one try with an empty catch, so the first exception for any controller ends the
        /// loop and the list holds only the plans finished before it. An empty controller array
        /// gives an empty list.
        /// </summary>
        private ArrayList GetPlanInformation(IMessageSinkController[] messageSinkControllers)
        {
            ArrayList planInformation = new ArrayList();

            try
            {
                string instanceDirectory = ConfigManager.Instance.InstanceDir;

                Guid imageProviderId = new Guid("4510D4AF-2510-402C-80B5-BAE99A74DDEE");

                string[] adobePhotoshopFileType = { "PSD", "AI" };
                string[] flashVideoFileType = { "SWF", "FLV", "FLA" };
                string[] officeFileType = { "TXT", "PDF", "CSV", "RTF", "VSD", "MPP", "PST", "PPS" };
                string[] financialFileType = { "MBF", "IIF", "QIF", "QBX" };

                // Each provider GUID yields its file patterns, which are stripped of the leading
                // "*." so they match the bare upper-case extensions in the fixed lists above.
                string[] imageTypes = ReplaceSubstringInStringArray(KnownApplicationsHelper.Instance.GetFileTypes(imageProviderId), "*.", "");
                string[] rawImageTypes = ReplaceSubstringInStringArray(KnownApplicationsHelper.Instance.GetFileTypes(new Guid("951B8A15-B83B-4AD3-B0D6-0F0D594F6B12")), "*.", "");
                string[] videoTypes = ReplaceSubstringInStringArray(KnownApplicationsHelper.Instance.GetFileTypes(new Guid("49475A5B-129F-4AC9-A528-8412B453B561")), "*.", "");
                string[] musicTypes = ReplaceSubstringInStringArray(KnownApplicationsHelper.Instance.GetFileTypes(new Guid("9C7D0D25-8943-45E9-A484-951A8F6A2315")), "*.", "");
                string[] officeTypes = ReplaceSubstringInStringArray(KnownApplicationsHelper.Instance.GetFileTypes(new Guid("D339F6A9-9BAF-4DD5-934E-8DF22F3096F9")), "*.", "");

                // Photo counts use the image list, the raw-image list and the first fixed list
                // together; video adds the second fixed list to its provider list; music and
                // financial each use a single list.
                string[] combinedPhotoTypes = CombineStringArrays(CombineStringArrays(imageTypes, rawImageTypes), adobePhotoshopFileType);
                string[] combinedVideoTypes = CombineStringArrays(videoTypes, flashVideoFileType);
                string[] combinedMusicTypes = musicTypes;
                string[] combinedOfficeTypes = CombineStringArrays(officeTypes, officeFileType);
                string[] combinedFinancialTypes = financialFileType;

                //Get each provider's information.
                foreach (IMessageSinkController sink in messageSinkControllers)
                {
                    // Each controller's settings file supplies the destination name and the
                    // InstanceID that names the plan's folder below the instance directory.
                    XMLSettings.Settings settings = new XMLSettings.Settings(string.Empty, sink.PathToSettings());
                    string destinationType = settings.GetSettingStr("Instance", "Name", null);

                    string instanceId = settings.GetSettingStr("ProviderSettings", "InstanceID", null);
                    // For an InstanceID of x, the manifest path is InstanceDir\x\manifest.db3,
                    // opened with the sqlite backend. A null InstanceID makes Path.Combine throw,
                    // and the outer catch then ends the whole loop.
                    string manifestPath = Path.Combine(Path.Combine(instanceDirectory, instanceId), "manifest.db3");
                    IManifest manifest = SqlManifestFactory.Instance.GetManifest(manifestPath, "sqlite", false);

                    long photoCount = manifest.GetTotalFileCountWithExtension(combinedPhotoTypes);
                    long videoCount = manifest.GetTotalFileCountWithExtension(combinedVideoTypes);
                    long musicCount = manifest.GetTotalFileCountWithExtension(combinedMusicTypes);
                    long officeCount = manifest.GetTotalFileCountWithExtension(combinedOfficeTypes);
                    long financialCount = manifest.GetTotalFileCountWithExtension(combinedFinancialTypes);
                    long totalCount = manifest.GetFileCount();
                    // Other is what the five category counts leave of the total. For example, a
                    // total of 100 with 40 photo, 10 video, 20 music, 5 office and 0 financial
                    // gives 25.
                    long otherCount = totalCount - (photoCount + videoCount + musicCount + officeCount + financialCount);
                    // The connection is closed once all six counts have been read, before the
                    // rules are examined.
                    manifest.CloseDbConnection();

                    PlanInformation plan = new PlanInformation(destinationType, photoCount, videoCount, musicCount, officeCount, financialCount, otherCount);

                    //Get plan information
                    global::ProcessingRules processingRules =
                    ProcessingRulesHelper.FilterByProviderID(ProcessingRulesManager.Instance.Rules, instanceId, true);
                    // The rule set is first narrowed to this plan's InstanceID, so each plan's
                    // flags reflect only its own rules.
                    foreach (global::ProcessingRules.ProcessingRuleRow ruleItem in processingRules.ProcessingRule)
                    {
                        // Only enabled rules whose Action is exactly "Include" count. Each one
                        // sets at most one flag, chosen in this order: built-in default rule
                        // first, then tag rule, then folder rule.
                        if (ruleItem.Enabled == true && ruleItem.Action == "Include")
                        {
                            // A rule whose ID is in the default rule set is matched against the
                            // fixed IDs below, ignoring case; a default rule whose ID is not among
                            // them sets no flag at all.
                            if (ProcessingRulesHelper.IsRuleItemExist(ProcessingRulesHelper.GetDefaultRule(null), ruleItem.ID))
                            {
                                if (String.Compare(ruleItem.ID, "213D358D-D0C0-40E9-86D9-914ADD631CDE", true) == 0)
                                {
                                    plan.SPDocuments = true;
                                }
                                else if (String.Compare(ruleItem.ID, "3D39CBB5-8CC3-422e-BC5F-BC8346F52BDD", true) == 0)
                                {
                                    plan.SPMyPictures = true;
                                }
                                else if (String.Compare(ruleItem.ID, "F5C85849-26D2-4942-8382-9A3532E8ED59", true) == 0)
                                {
                                    plan.SPDesktop = true;
                                }
                                else if (String.Compare(ruleItem.ID, "7C1D9506-70B4-41c3-B1BC-7363EB1BD071", true) == 0)
                                {
                                    plan.SPIEFavorites = true;
                                }
                                else if (String.Compare(ruleItem.ID, "53626F3D-382A-4fbf-9B4E-D5161555E963", true) == 0)
                                {
                                    plan.SPOutlookFull = true;
                                }
                                else if (String.Compare(ruleItem.ID, "24E2DABF-597E-42b1-8F35-29852558CA72", true) == 0)
                                {
                                    plan.SPOutlookExpress = true;
                                }
                                else if (String.Compare(ruleItem.ID, "8FA9D762-2301-4A4C-AB57-58CA500FB529", true) == 0)
                                {
                                    plan.SPWindowsMail = true;
                                }
                                else if (String.Compare(ruleItem.ID, "9D497816-F451-4319-BC8A-A29F54D13A88", true) == 0)
                                {
                                    plan.SPOfficeDocs = true;
                                }
                                else if (String.Compare(ruleItem.ID, "C9C76660-0E60-4549-B310-0D71C586C5F6", true) == 0)
                                {
                                    plan.SPFinancialFiles = true;
                                }
                                else if (String.Compare(ruleItem.ID, "5DE283E7-7E31-4c19-800A-0EDF9CEE3664", true) == 0)
                                {
                                    plan.SPPhotos = true;
                                }
                                else if (String.Compare(ruleItem.ID, "891FD160-92B3-4c13-BCDB-6688053906FF", true) == 0)
                                {
                                    plan.SPSound = true;
                                }
                                else if (String.Compare(ruleItem.ID, "631E23D7-B381-44d5-8201-4204FE508CF3", true) == 0)
                                {
                                    plan.SPVideo = true;
                                }
                                else if (String.Compare(ruleItem.ID, "FB056C24-BBCE-4790-8112-0080980430A0", true) == 0)
                                {
                                    plan.SPFirefoxBookmarks = true;
                                }
                                else if (String.Compare(ruleItem.ID, "D3426A11-4DA5-43bd-946B-B66F6907C30A", true) == 0)
                                {
                                    plan.SPMyComputer = true;
                                }
                                else if (String.Compare(ruleItem.ID, "82DFDF34-B909-46D9-A24F-2977D3F4D4A7", true) == 0)
                                {
                                    plan.SPRSSNews = true;
                                }
                                else if (String.Compare(ruleItem.ID, "73C40A35-1431-4A67-9A6A-177EE099444F", true) == 0)
                                {
                                    plan.SPOutlookContactIpod = true;
                                }
                                else if (String.Compare(ruleItem.ID, "79E5B59F-E2CB-4A70-919E-30BE4999A449", true) == 0)
                                {
                                    plan.SPOutlookEmailIpod = true;
                                }
                                else if (String.Compare(ruleItem.ID, "07DE00DA-6918-44F5-9ECA-628A3B3A6F81", true) == 0)
                                {
                                    plan.SPRecentPics = true;
                                }
                            }
                            else if (ProcessingRulesHelper.HasTags(ruleItem))
                            {
                                // Tags are checked only for rules that are not default rules, so a
                                // default rule never sets this flag.
                                plan.HasTagRule = true;
                            }
                            else
                            {
                                //It's a folder...
                                if (NetHelper.IsUNC(ruleItem.Description))
                                {
                                    // A UNC path in Description is checked first and marks the
                                    // plan as having a network folder, whatever else the path
                                    // contains.
                                    plan.HasNetworkFolderRule = true;
                                }
                                else
                                {
                                    // A local path that equals its own root, such as C:\, sets the
                                    // root flag; a path below a root, such as C:\Data whose root
                                    // is C:\, sets the subfolder flag.
                                    if (Path.GetPathRoot(ruleItem.Description).Equals(ruleItem.Description))
                                    {
                                        plan.HasRootFolderRule = true;
                                    }
                                    else
                                    {
                                        plan.HasSubFolderRule = true;
                                    }
                                }
                            }
                        }
                    }

                    try
                    {
                        // A missing setting defaults to "False". A value Convert.ToBoolean cannot
                        // parse (anything other than true or false, ignoring case) is caught and
                        // also gives false.
                        plan.IsOneClickBackup = Convert.ToBoolean(settings.GetSettingStr("ProviderSettings", "IsOneClickBackup", false.ToString()));
                    }
                    catch
                    {
                        plan.IsOneClickBackup = false;
                    }

                    // A plan is added only after its counts, rule flags and one-click setting have
                    // all been read without an exception escaping.
                    planInformation.Add(plan);
                }
            }
            catch { };

            return planInformation;
        }

        #endregion

        #region Plan Level
        
        /// <summary>
        /// Compares the configured level case-sensitively with two fixed GUID strings to pick
        /// PREMIUM or PRO. The default "0", an empty string left by a read failure, and any other
        /// value all give STANDARD.
        /// </summary>
        private string GetProductLevel()
        {
            string type = string.Empty;

            string level = String.Empty;
            try
            {
                level = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.GlobalConfig, "ProductInfo",
                    "ProductLevel", "0");
            }
            catch { };

            switch (level)
            {
                case "830646B3-284E-416b-879A-A56CB8DD5470":
                    type = "PREMIUM";
                    break;
                case "33E4843A-9FFD-4696-B776-17479D844DC4":
                    type = "PRO";
                    break;
                case "0":
                // We used to configure the planLevel to be "0" in MMC Config file. 
                default:
                    type = "STANDARD";
                    break;
            }
            return type;
        }

        #endregion

        #region Common System Information

        /// <summary>
        /// Any failure reading the product type gives an empty Product element.
        /// </summary>
        private string GetProduct()
        {
            string product = string.Empty;

            try
            {
                product = ConfigManager.Instance.ProductType;
            }
            catch { };

            return product;
        }

        /// <summary>
        /// Uses the stored anonymous ID. When the registry has none, a fresh GUID is generated on
        /// this call and nothing here writes it back, so each call without a stored ID yields a
        /// different value.
        /// </summary>
        private string GetUserId()
        {
            return (string)RegistryConfigInfo.Instance.GetValue("AnonymousID",
                Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Picks the sync-agent program title when the product type is exactly "Sync" and the MMC
        /// title otherwise; any exception gives an empty string.
        /// </summary>
        private string GetBranding()
        {
            string branding = string.Empty;

            try
            {
                Branding brand = Branding.Instance;
                if (ConfigManager.Instance.ProductType == "Sync")
                {
                    branding = brand.GetName(Branding.NameType.PROGRAM_TITLE_SYNCAGENT);
                }
                else
                {
                    branding = brand.GetName(Branding.NameType.PROGRAM_TITLE_MMC);
                }
            }
            catch { }

            return branding;
        }

        #endregion

        /// <summary>
        /// Builds a flat run of elements with no root: ten system fields followed by one Plan
        /// element per entry from GetPlanInformation. It posts that text as the form field
        /// planInformation and returns true only when the server's reply, read as ASCII, begins
        /// with "Success queries: ". A bad URL, a network error or any other reply gives false, and
        /// exceptions are logged rather than thrown.
        /// </summary>
        public bool SendInformation(IMessageSinkController[] messageSinkControllers)
        {
            bool result = false;
            string information = string.Empty;

            StringBuilder sb = new StringBuilder();

            // Each getter runs once per send, in this order, and its return value is placed
            // between the tags as returned.
            sb.Append(string.Format("<UserID>{0}</UserID>", GetUserId()));
            sb.Append(string.Format("<OS>{0}</OS>", GetOS()));
            sb.Append(string.Format("<ProductVersion>{0}</ProductVersion>", GetBuildVersion()));
            sb.Append(string.Format("<Product>{0}</Product>", GetProduct()));
            sb.Append(string.Format("<ProductLevel>{0}</ProductLevel>", GetProductLevel()));
            sb.Append(string.Format("<OEM>{0}</OEM>", GetBuildType()));
            sb.Append(string.Format("<Branded>{0}</Branded>", GetBranding()));
            sb.Append(string.Format("<PurchasedDate>{0}</PurchasedDate>", GetRegistrationDate()));
            sb.Append(string.Format("<EsellerateId>{0}</EsellerateId>", GetESellerId()));
            sb.Append(string.Format("<PlanCount>{0}</PlanCount>", GetNumPlans()));

            ArrayList planInformation = GetPlanInformation(messageSinkControllers);
            foreach (PlanInformation plan in planInformation)
            {
                sb.Append(plan.GetXMLString());
            }
            information = sb.ToString();

            // Clearing first removes headers left from an earlier send, since the same client is
            // reused.
            mWebClient.Headers.Clear();

            mWebClient.Headers.Add(HttpRequestHeader.Accept, "*/*");
            mWebClient.Headers.Add(HttpRequestHeader.AcceptLanguage, "en-us");
            NameValueCollection formData = new NameValueCollection();
            formData.Add("planInformation", information);

            Uri uri;
            byte[] serverResponseBytes;
            string response = String.Empty; ;

            try
            {
                uri = new Uri(mURL);
                // UploadValues sends the collection URL-encoded in a POST body. If it throws, the
                // catch leaves response as the empty string.
                serverResponseBytes = mWebClient.UploadValues(uri, "POST", formData);
                response = Encoding.ASCII.GetString(serverResponseBytes);
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }

            // An empty response left by a failed upload never matches this prefix, so failures
            // fall through to false.
            if (response.StartsWith("Success queries: "))
            {
                result = true;
            }

            return result;
        }       
	}

    /// <summary>
    /// One plan's report. It holds file counts by category, flags for which default rules, tag
    /// rules and folder kinds its enabled include rules use, and the one-click setting, all
    /// serialized by GetXMLString.
    /// </summary>
    class PlanInformation
    {
        #region Public
        public long PhotoCount = 0;
        public long VideoCount = 0;
        public long MusicCount = 0;
        public long OfficeCount = 0;
        public long FinancialCount = 0;
        public long OtherCount = 0;

        public string DestinationType = string.Empty;

        public bool SPDocuments = false;
        public bool SPMyPictures = false;
        public bool SPDesktop = false;
        public bool SPIEFavorites = false;
        public bool SPOutlookFull = false;
        public bool SPOutlookExpress = false;
        public bool SPWindowsMail = false;
        public bool SPOfficeDocs = false;
        public bool SPFinancialFiles = false;
        public bool SPPhotos = false;
        public bool SPSound = false;
        public bool SPVideo = false;
        public bool SPFirefoxBookmarks = false;
        public bool SPMyComputer = false;
        public bool SPRSSNews = false;
        public bool SPOutlookContactIpod = false;
        public bool SPOutlookEmailIpod = false;
        public bool SPRecentPics = false;
        public bool HasTagRule = false;
        public bool HasRootFolderRule = false;
        public bool HasSubFolderRule = false;
        public bool HasNetworkFolderRule = false;
        
        public bool IsOneClickBackup = false;
        #endregion


        #region Constructor

        /// <summary>
        /// Sets the destination and the six counts; every flag starts false and is set afterwards
        /// by GetPlanInformation.
        /// </summary>
        public PlanInformation(string destinationType,
            long photoCount, long videoCount, long musicCount, long officeCount, long financialCount, long otherCount )
        {
            DestinationType = destinationType;

            PhotoCount = photoCount;
            VideoCount = videoCount;
            MusicCount = musicCount;
            OfficeCount = officeCount;
            FinancialCount = financialCount;
            OtherCount = otherCount;
        }
        #endregion

        #region Public Members

        /// <summary>
        /// Sum of the six counts. Because GetPlanInformation computes Other as the total minus the
        /// five categories, this equals the manifest's total file count for plans it builds.
        /// </summary>
        public long TotalCount
        {
            get
            {
                return PhotoCount + VideoCount + MusicCount + OfficeCount + FinancialCount + OtherCount;
            }
        }

        #endregion

		#region Public Methods
        /// <summary>
        /// Returns one self-closing Plan element with thirty attributes in a fixed order. Booleans
        /// print as True or False, counts print as integers, DestinationType is inserted as given,
        /// and a null destination prints as an empty attribute.
        /// </summary>
        public string GetXMLString()
        {
            StringBuilder sb = new StringBuilder();
                        
            sb.Append(String.Format(@"<Plan DestinationType = ""{0}"" Photo=""{1}"" Video=""{2}"" Music=""{3}"" Office=""{4}"" Financial=""{5}"" other=""{6}"" SPDocuments = ""{7}"" " +
                                    @"SPMyPictures = ""{8}"" SPDesktop = ""{9}"" SPIEFavorites = ""{10}"" SPOutlookFull = ""{11}"" SPOutlookExpress = ""{12}"" " +
                                    @"SPWindowsMail = ""{13}"" SPOfficeDocs = ""{14}"" SPFinancialFiles = ""{15}"" SPPhotos = ""{16}"" SPSound = ""{17}"" SPVideo = ""{18}"" " +
                                    @"SPFirefoxBookmarks = ""{19}"" SPMyComputer = ""{20}"" SPRSSNews = ""{21}"" SPOutlookContactIpod = ""{22}"" SPOutlookEmailIpod = ""{23}"" SPRecentPics = ""{24}"" " +
                                    @"HasTagRule = ""{25}"" HasRootFolderRule = ""{26}"" HasSubFolderRule = ""{27}"" HasNetworkFolderRule = ""{28}"" " +
                                    @"IsOneClickBackup = ""{29}""/>", 
                                    DestinationType, PhotoCount, VideoCount, MusicCount, OfficeCount, FinancialCount, OtherCount, 
                                    SPDocuments, SPMyPictures, SPDesktop, SPIEFavorites, SPOutlookFull, SPOutlookExpress,
                                    SPWindowsMail, SPOfficeDocs, SPFinancialFiles, SPPhotos, SPSound, SPVideo,
                                    SPFirefoxBookmarks, SPMyComputer, SPRSSNews, SPOutlookContactIpod, SPOutlookEmailIpod, SPRecentPics,
                                    HasTagRule, HasRootFolderRule, HasSubFolderRule, HasNetworkFolderRule, 
                                    IsOneClickBackup                                    
                                    )
                                );
            return sb.ToString();
        }  
		#endregion
    }

    /// <summary>
    /// WebClient whose HTTP requests go out with keep-alive off, so each connection is closed after
    /// its request; non-HTTP requests are returned as the base class made them.
    /// </summary>
    class WebClientNoKeepAlive : WebClient
    {
        #region Public Methods

        /// <summary>
        /// The returned HTTP request comes from a second base.GetWebRequest call and gets each
        /// header copied one by one from the first request's collection. HttpWebRequest throws when
        /// reserved headers are written into Headers, so Accept, Content-Type, Expect,
        /// If-Modified-Since, Referer, Transfer-Encoding and User-Agent are routed to their
        /// properties, and Date, Host, Range, Connection and Content-Length are skipped.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            WebHeaderCollection headerCollection = request.Headers;

            if (request is HttpWebRequest)
            {
                HttpWebRequest httpRequest = (HttpWebRequest)base.GetWebRequest(address);

                foreach (String key in headerCollection)
                {
                    // Header names are compared upper-cased, so any casing used by the caller
                    // matches.
                    if (key.ToUpper().Equals("ACCEPT"))
                    {
                        httpRequest.Accept = headerCollection[key];
                    }
                    else if (key.ToUpper().Equals("CONTENT-TYPE"))
                    {
                        httpRequest.ContentType = headerCollection[key];
                    }
                    else if (key.ToUpper().Equals("EXPECT"))
                    {
                        httpRequest.Expect = headerCollection[key];
                    }
                    else if (key.ToUpper().Equals("IF-MODIFIED-SINCE"))
                    {
                        // The header text must parse as a date, or Convert.ToDateTime throws out
                        // of this method.
                        httpRequest.IfModifiedSince = Convert.ToDateTime(headerCollection[key]);
                    }
                    else if (key.ToUpper().Equals("REFERER"))
                    {
                        httpRequest.Referer = headerCollection[key];
                    }
                    else if (key.ToUpper().Equals("TRANSFER-ENCODING"))
                    {
                        httpRequest.TransferEncoding = headerCollection[key];
                    }
                    else if (key.ToUpper().Equals("USER-AGENT"))
                    {
                        httpRequest.UserAgent = headerCollection[key];
                    }
                    else if (key.ToUpper().Equals("DATE") || key.ToUpper().Equals("HOST") || key.ToUpper().Equals("RANGE") || key.ToUpper().Equals("CONNECTION") || key.ToUpper().Equals("CONTENT-LENGTH"))
                    {
                        //should not set the above values
                    }
                    else
                    {
                        // Any header not listed above is copied straight into the new request's
                        // collection.
                        httpRequest.Headers[key] = headerCollection[key];
                    }
                }

                //This is the magic Property the class is here for in the first place
                httpRequest.KeepAlive = false;
                // With KeepAlive false, HttpWebRequest asks the server to close the connection
                // after this request.
                request = httpRequest;
            }
            return request;
        }

        #endregion

    }
}
