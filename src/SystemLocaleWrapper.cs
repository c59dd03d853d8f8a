/*
 * Returns the device's default locale string by asking Java's Locale through Unity's Android
 * bridge; in the Editor it returns a fixed "de".
 */
using UnityEngine;


public class SystemLocaleWrapper : MonoBehaviour
{
    public static string GetPreferredLocale()
    {
		if (Application.isEditor)
		{
			return "de";
		}
											
		// The using blocks dispose both Java handles once the string has been read.
		using (AndroidJavaClass localeClass = new AndroidJavaClass("java.util.Locale"))
		{
			using (AndroidJavaObject defaultLocal = localeClass.CallStatic<AndroidJavaObject>("getDefault"))
			{
				return defaultLocal.Call<string>("toString");
			} // using (AndroidJavaObject defaultLocal = localeClass.CallStatic<AndroidJavaObject>("getDefault"))
		} // using (AndroidJavaClass localeClass = new AndroidJavaClass("java.util.Locale"))
    }  
}
