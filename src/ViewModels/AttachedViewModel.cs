/*
 * Base for view models tied to a RootViewModel, exposing it as Root plus an optional load hook.
 */
namespace SolmeRel.ViewModels
{
    public abstract class AttachedViewModel : BaseViewModel
    {
        public AttachedViewModel(RootViewModel model)
        {
            Root = model;
        }

        public RootViewModel Root { get; }

        internal virtual void OnApplicationLoaded() { }
    }
}
