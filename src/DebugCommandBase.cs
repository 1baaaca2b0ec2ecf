/// <summary>
/// A debug console command registered with DebugManager.EntryDebugCommand. "//d name args..."
/// sends the args to the command whose GetName is name.
/// </summary>
public abstract class DebugCommandBase
{
	/// <summary>
	/// Name typed after "//d".
	/// </summary>
	public abstract string GetName();

	/// <summary>
	/// Runs the command with the words after its name; true when it was handled.
	/// </summary>
	public abstract bool OnMessage( string[] args );

	/// <summary>
	/// Called every frame with the frame time.
	/// </summary>
	public virtual void UpDate( float deltaTime )
	{
	}

	/// <summary>
	/// Called from DebugManager's OnGUI to draw the command's own controls.
	/// </summary>
	public virtual void OnGui()
	{
	}
}
