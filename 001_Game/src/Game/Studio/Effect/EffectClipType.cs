/*
 * Kinds of clip in an effect: particle, blur, sound effect and prop.
 */
namespace Game.Studio.Effect
{
	public enum EffectClipType
	{
		Particle	= 0,
		Blur,
		SE,
		Prop,
	}
}
