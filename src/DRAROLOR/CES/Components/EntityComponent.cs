namespace com.lordazo.DRAROLOR.CES.Components
{
	/// <summary>
	/// Identity of an entity: its name, its type (or its template's type), the template it was
	/// made from and its guid. Filled in by the factory when the entity is created.
	/// </summary>
	public struct EntityComponent
	{
		public string entityName;
		public string entityType;
		public string templateName;
		public string guid;
	}
}
