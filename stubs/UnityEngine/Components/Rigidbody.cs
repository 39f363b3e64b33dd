// Stands in for UnityEngine.Rigidbody: only looked up by type; nothing moves by physics headless.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
	}
}
