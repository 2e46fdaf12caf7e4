namespace Game.Scene.UI
{
	public enum TransitType
	{
		/// <summary>
		/// None is -1, so Top gets 0.
		/// </summary>
		None = -1,
		Top,		//上から下へ
		Bottom,		//下から上へ
		Right,		//右から左へ
		Left,		//左から右へ
		Scale,		//Scaleで広がるタイプ
		ScaleY,		//Scaleで広がるタイプ
	}
}
