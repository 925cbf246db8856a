using Google2u.Localization;
using UnityEngine;

namespace Welrinor
{
	/// <summary>
	/// The texts of the localization rows. Only the English rows are in this build, so other
	/// languages read English too.
	/// </summary>
	public class TextStrings : WelrinorSingletonSafe<TextStrings>
	{
		public static string Get(rowIds id)
		{
			return English.Rows[(int)id];
		}

		public static string GetFmt(rowIds id, params object[] args)
		{
			return string.Format(Get(id), args);
		}

		public bool IsEnglish()
		{
			return Application.systemLanguage == SystemLanguage.English;
		}
	}
}
