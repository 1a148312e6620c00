// Stand-in for SlimDX.DirectInput (a device library): only the key code the balloon game reads.
// Each value is the System.Windows.Forms.Keys code that mygame.GInput.Key takes.
namespace SlimDX.DirectInput {
	public enum Key {
		Escape = System.Windows.Forms.Keys.Escape
	}
}
