/// <summary>
/// Holds a value so that a struct such as Touch is handed on by reference.
/// </summary>
public class Pointer<T> {
	public T entity;

	public Pointer(T setEntity) {
		entity = setEntity;
	}
}
