/*
 * Kinds of studio content, from actors and backgrounds to effects and pictures.
 */
namespace Game.Studio.Internal
{
	public enum ContentType
	{
		Actor,
		Background,
		Prop,
		Light,
		Camera,
		Effect,
		EffectUnit,
		Picture,
	}
}
