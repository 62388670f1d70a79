/// <summary>
/// Groups IDestroyableType, whose values GetDestroyableType implementations return cast to int.
/// </summary>
public class Constants {

	public enum IDestroyableType {
		UNDECLARED,
		FINISH,
		SHEEP,
		PILLAR,
		OBJECT
	}
}
