/// <summary>
/// A component that can reset itself to its generic layout.
/// </summary>
public interface IComponentGenericizer {
	void Genericize();
}
