/*
 * Controls a named sound: volume, completion, and stop, pause and resume calls that each return an
 * ISoundHandler for chaining.
 */
namespace Engine.Sound
{
	public interface ISoundHandler
	{
		string name { get; }

		bool completed { get; }

		void SetMasterVolume(float vol);

		float volume { get; set; }

		ISoundHandler Stop();

		ISoundHandler Pause();

		ISoundHandler Resume();

	}
                    
}                   
