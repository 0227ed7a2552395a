namespace FileMappings
{
	/// <summary>
	/// Asset basic type.
	/// </summary>
	public enum AssetBasicType
	{	
		/// <summary>
		/// Basic is 0, the default value of an unset field.
		/// </summary>
		Basic,
		Normal,
	}
}
