/*
 * Declares three delegate signatures: an activity event handler, a parameterless callback and a
 * string callback.
 */
#region Using Directives


#endregion

namespace Galvilix.BMU.Tools
{
   public delegate void ActivityEventHandler(object sender, ActivityEventArgs args);
	public delegate void DelegateUpdateStatus();
	public delegate void DelegateUpdateString(string s);
}
