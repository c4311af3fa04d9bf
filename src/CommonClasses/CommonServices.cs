using System.Resources;

namespace Special.CommonClasses
{
	/// <summary>
	/// Services shared by the whole library. Resources holds the library's messages, keyed by
	/// their English text.
	/// </summary>
	public sealed class CommonServices
	{
		private static ResourceManager resources =
			new ResourceManager("Special.CommonClasses.CommonResources", typeof(CommonServices).Assembly);

		private CommonServices()
		{
		}

		public static ResourceManager Resources
		{
			get
			{
				return resources;
			}
		}
	}
}
