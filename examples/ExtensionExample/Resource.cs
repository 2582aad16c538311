namespace ExtensionExample
{
	/// <summary>
	/// Resource ids of the example's package.
	/// </summary>
	public class Resource
	{
		public class Drawable
		{
			public const int icon = 2130837504;
		}

		public class String
		{
			public const int ExtensionName = 2130968576;

			public const int NoEvents = 2130968577;
		}
	}
}
