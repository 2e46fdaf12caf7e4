// A queued cutscene speech balloon with how it closes.
using Game.Scene.UI;

namespace Game.Cinema
{
	public class MessageBalloonProperty
	{
		private MessageBalloonView _view;

		public MessageBalloonProperty(MessageBalloonView view, bool autoClose, bool allClose)
		{
			_view = view;
			isAutoClose = autoClose;
			isAllClose = allClose;
		}

		public bool isAutoClose { get; private set; }
		public bool isAllClose { get; private set; }

		/// <summary>
		/// Each of these calls does nothing when the balloon was built without a view.
		/// </summary>
		public void Close() { if (_view != null) _view.Close(); }
		public void Kill() { if (_view != null) _view.Kill(); }
		public void SetAutoTap(float durationMagnitude) { if (_view != null) _view.SetAutoTap(durationMagnitude); }
	}
}
