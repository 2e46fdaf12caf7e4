/*
 * Actor motion ids. The values are not contiguous: 0x0003, 0x000A, 0x000D and 0x0011 are skipped,
 * and INVALID is zero. Code must therefore not treat these values as sequential indices.
 */
namespace Game.Studio
{
    public enum ActorMotion
    {
        STAND				= 0x0001,
        WALK				= 0x0002,

		IDLE				= 0x0004,
		IDLE2				= 0x0005,
		IDLE3				= 0x0006,

		RUN					= 0x0007,
		JUMP				= 0x0008,
		ATTACK				= 0x0009,

		SKILL1				= 0x000B,
		SKILL2				= 0x000C,

		DAMAGE				= 0x000E,
		DAMAGE2				= 0x000F,
		DAMAGE3				= 0x0010,

		DIED				= 0x0012,

		AUTO_SKILL			= 0x0013,

		EXT1				= 0x0014,
		EXT2				= 0x0015,
		EXT3				= 0x0016,
		EXT4				= 0x0017,

		INVALID             = 0,
	}
}
