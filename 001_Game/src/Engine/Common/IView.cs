/*
 * Declares a view's transitions: a prepare call plus show and hide coroutines that can report
 * completion through an optional callback.
 */
namespace Engine.Common
{
    public interface IView
    {
        void PrepareTransition();

        System.Collections.IEnumerator ShowTransition(System.Action onfinish = null);

        System.Collections.IEnumerator HideTransition(System.Action onfinish = null, bool walkthrough = false);
    }
}
