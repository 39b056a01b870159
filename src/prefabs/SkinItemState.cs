namespace prefabs {
	public enum SkinItemState {
		/// <summary>
		/// A skin moves from NOT_BOUGHT to BOUGHT on purchase and to ACTIVE when equipped.
		/// </summary>
		NOT_BOUGHT,   // don't own
		BOUGHT,       // own but not in use
		ACTIVE        // in use
	}
}
