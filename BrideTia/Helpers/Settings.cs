/*
 * Stores fourteen named string values in the Plugin.Settings key-value store. Each public property
 * reads its constant key through GetValueOrDefault, falling back to a matching default field. It
 * writes through AddOrUpdateValue, so a later read returns the last value written under that key.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace BrideTia.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
		/// <summary>
		/// Resolves CrossSettings.Current on every access instead of caching it, so each get or set
		/// goes to whatever implementation is current at that moment.
		/// </summary>
		private static ISettings AppSettings
		{
			get
			{
				return CrossSettings.Current;
			}
		}

		#region Setting Constants

		/// <summary>
		/// These strings are the names under which values are saved. Changing one makes values
		/// saved under the old name unreachable, and reads then return the default.
		/// </summary>
		private const string LastUser = "last_user_key";
		private const string LastPassword = "last_pass_key";
		private const string LastClient = "last_client_key";
		private const string LastAppoDt = "last_appo_key";
		private const string LastSortAppoIndx = "last_sort_appo_indx_key";
		private const string LastSortTransLisIndx = "last_sort_translis_indx_key";
		private const string UserDemo = "user_demo_key";
		private const string appooverly = "appooverly_key";
		private const string transeditoverly = "trans_edit_overly_key";
		private const string ActionBarLoginDemo = "ActionBar_Login_key";
		private const string SaveLoginDemo = "Save_Login_key";
		private const string SavePassDemo = "Save_Pass_key";
		private const string SaveSkipPatient = "Save_SkipPatient_key";
		/// <summary>
		/// Stored key spellings differ from property names, as here and with
		/// AcctionBarLoginSetting's ActionBar_Login_key. The stored text must stay exactly as it is
		/// for saved values to be found.
		/// </summary>
		private const string SaveSkipAssociate = "Save_SkipAssociat_key";


		/// <summary>
		/// These defaults are returned when a key has never been written. All fourteen are
		/// string.Empty, so a caller cannot tell an unset key from one explicitly saved as an empty
		/// string.
		/// </summary>
		private static readonly string LastUserDefault = string.Empty;
		private static readonly string LastPassDefault = string.Empty;
		private static readonly string LastClientDefault = string.Empty;
		private static readonly string LastAppoDtDefault = string.Empty;
		private static readonly string LastSortAppoIndxDefault = string.Empty;
		private static readonly string LastSortTransLisIndxDefault = string.Empty;
		private static readonly string UserDefaultDemo = string.Empty;
		private static readonly string appooverlyDefault = string.Empty;
		private static readonly string transeditoverlyDefault = string.Empty;
		private static readonly string _ActionBarLoginDemo = string.Empty;
		private static readonly string _SaveLoginDemo = string.Empty;
		private static readonly string _SavePassDemo = string.Empty;
		private static readonly string _SaveSkipPatient = string.Empty;
		private static readonly string _SaveSkipAssociate = string.Empty;

		#endregion


		/// <summary>
		/// Each property pairs one key constant with one default field. Getters never write, and
		/// setters overwrite any earlier value under that key.
		/// </summary>
		public static string LastUserSetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(LastUser, LastUserDefault);
			}
			set
			{
				AppSettings.AddOrUpdateValue(LastUser, value);
			}
		}

		public static string LastPassSetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(LastPassword, LastPassDefault);
			}
			set
			{
				AppSettings.AddOrUpdateValue(LastPassword, value);
			}
		}

		public static string LastClientSetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(LastClient, LastClientDefault);
			}
			set
			{
				AppSettings.AddOrUpdateValue(LastClient, value);
			}
		}
		public static string LastAppoDtSetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(LastAppoDt, LastAppoDtDefault);
			}
			set
			{
				AppSettings.AddOrUpdateValue(LastAppoDt, value);
			}
		}

		/// <summary>
		/// Sort positions are kept as text, so callers must convert them to and from an index. An
		/// unset value comes back as the default, not as a number.
		/// </summary>
		public static string LastSortAppoIndxSetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(LastSortAppoIndx, LastSortAppoIndxDefault);
			}
			set
			{
				AppSettings.AddOrUpdateValue(LastSortAppoIndx, value);
			}
		}

		public static string LastSortTransListIndxSetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(LastSortTransLisIndx, LastSortTransLisIndxDefault);
			}
			set
			{
				AppSettings.AddOrUpdateValue(LastSortTransLisIndx, value);
			}
		}
		public static string DemoUserSetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(UserDemo, UserDefaultDemo);
			}
			set
			{
				AppSettings.AddOrUpdateValue(UserDemo, value);
			}
		}
		public static string AppoOverlySetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(appooverly, appooverlyDefault);
			}
			set
			{
				AppSettings.AddOrUpdateValue(appooverly, value);
			}
		}
		public static string TransEditOverlySetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(transeditoverly, transeditoverlyDefault);
			}
			set
			{
				AppSettings.AddOrUpdateValue(transeditoverly, value);
			}
		}
		public static string AcctionBarLoginSetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(ActionBarLoginDemo, _ActionBarLoginDemo);
			}
			set
			{
				AppSettings.AddOrUpdateValue(ActionBarLoginDemo, value);
			}
		}
		/// <summary>
		/// SaveLoginSetting and SavePassSetting use keys separate from LastUser and LastPassword,
		/// so the two pairs are stored independently of each other.
		/// </summary>
		public static string SaveLoginSetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(SaveLoginDemo, _SaveLoginDemo);
			}
			set
			{
				AppSettings.AddOrUpdateValue(SaveLoginDemo, value);
			}
		}
		public static string SavePassSetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(SavePassDemo, _SavePassDemo);
			}
			set
			{
				AppSettings.AddOrUpdateValue(SavePassDemo, value);
			}
		}
		public static string SaveSkipPtSetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(SaveSkipPatient, _SaveSkipPatient);
			}
			set
			{
				AppSettings.AddOrUpdateValue(SaveSkipPatient, value);
			}
		}
		public static string SaveSkipAssosSetting
		{
			get
			{
				return AppSettings.GetValueOrDefault(SaveSkipAssociate, _SaveSkipAssociate);
			}
			set
			{
				AppSettings.AddOrUpdateValue(SaveSkipAssociate, value);
			}
		}
	}
}
