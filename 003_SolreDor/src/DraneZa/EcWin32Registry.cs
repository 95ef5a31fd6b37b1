/*
 * Reads registry values and subkey names through a swappable accessor. The static Accessor
 * property creates its accessor on first use: a real Win32 registry accessor when EcXmlUtility
 * reports Windows, otherwise one that returns null for every query. GetValue and GetSubKeyNames
 * only forward to the current accessor. Assigning Accessor replaces the accessor for all later
 * calls, and assigning null makes the next read choose again.
 */
using System;
using Microsoft.Win32;
using SolreDor;


namespace DraneZa
{
    public class EcWin32Registry
    {
		/// <summary>
		/// Picks the accessor from the platform that EcXmlUtility.GetOsPlatform reports when
		/// Accessor is first read.
		/// </summary>
		public class DefaultAccessorCreator
    	{
	    	public static IAccessor Create()
			{
				if (EcXmlUtility.GetOsPlatform() == EcXmlUtility.EOsPlatform.EWindows)
				{
					return new Win32RegistryAccessor();
				}
				else
				{
					return new DefaultAccessor();
				}
			}
		}
		public interface IAccessor
		{
			object GetRegValue(string keyName, string valueName, object defaultValue);
			string[] GetRegSubKeyNames(string keyName);
		}
		public class DefaultAccessor : IAccessor
		{
			/// <summary>
			/// Ignores defaultValue and returns null, so callers on other platforms see null rather
			/// than their default.
			/// </summary>
			public object GetRegValue(string keyName, string valueName, object defaultValue)
			{
				return null;
			}

			public string[] GetRegSubKeyNames(string keyName)
			{
				return null;
			}
		}
		public class Win32RegistryAccessor : IAccessor
		{
			public object GetRegValue(string keyName, string valueName, object defaultValue)
			{
				return Registry.GetValue(keyName, valueName, defaultValue);
			}

			public string[] GetRegSubKeyNames(string keyName)
			{
				RegistryKey baseKey;
				string subKey;
				// Only these three root names are recognised, and keyName must spell them exactly.
				// Any other prefix returns null.
				if (keyName.StartsWith("HKEY_LOCAL_MACHINE"))
				{
					baseKey = Registry.LocalMachine;
					// Skips the 18-character root name plus one separator, so
					// "HKEY_LOCAL_MACHINE\Software\X" becomes "Software\X". keyName must therefore
					// continue past the root name.
					subKey = keyName.Substring(18+1);
				}
				else if (keyName.StartsWith("HKEY_CURRENT_USER"))
				{
					baseKey = Registry.CurrentUser;
					// "HKEY_CURRENT_USER" is 17 characters, and the extra 1 skips the separator
					// that follows.
					subKey = keyName.Substring(17+1);
				}
				else if (keyName.StartsWith("HKEY_CLASSES_ROOT"))
				{
					baseKey = Registry.ClassesRoot;
					// "HKEY_CLASSES_ROOT" is also 17 characters long.
					subKey = keyName.Substring(17+1);
				}
				else
				{
					return null;
				}
				
				// Opens the key read-only. OpenSubKey returns null when the key does not exist.
				RegistryKey newKey = baseKey.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree);
				
				if (newKey == null)
				{
					return null;
				}

				// Disposes the opened key once its child names have been read.
				using (newKey)
				{
					return newKey.GetSubKeyNames();
				}
			}
		}

		private static IAccessor _accessor;

        public static IAccessor Accessor
        {
            get
            {
				// Creates the accessor on the first read and caches it in _accessor.
				return _accessor ?? (_accessor = DefaultAccessorCreator.Create());
            }
            set
            {
				_accessor = value;
            }
        }

        public static object GetValue(string keyName, string valueName, object defaultValue)
        {
            return Accessor.GetRegValue(keyName, valueName, defaultValue);
        }

        public static string[] GetSubKeyNames(string keyName)
        {
            return Accessor.GetRegSubKeyNames(keyName);
        }
    }
}
