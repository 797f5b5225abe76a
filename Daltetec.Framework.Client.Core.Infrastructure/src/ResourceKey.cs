namespace Daltetec.Framework.Client.Core.Infrastructure
{

	/// <summary>
	/// A Container for ResourceKeys
	/// </summary>
	/// <remarks>
	/// This class is a helper object for all keys used in this application. It's used instead of magic strings 
	/// in code to access the key.<br/>
	/// This class provides two attributes: Key and BaseKey. The Key attribute is the resource key itself. In case 
	/// of localized (string)resources, it is a relative resource key within the BaseKey namespace. The BaseKey 
	/// provides the namespace.
	/// </remarks>
	public class ResourceKey
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ResourceKey"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="baseKey">The base key.</param>
		public ResourceKey(string key, string baseKey)
		{
			Key = key;
			BaseKey = baseKey;
		}


		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		public string Key { get; set; }

		/// <summary>
		/// Gets the BaseKey (module name where resources used the are registered) where the resource belongs to.
		/// </summary>
		public string BaseKey { get; set; }


	}

}
