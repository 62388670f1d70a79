/// <summary>
/// Nested enum of sheep animation states; RUNNING is the default zero.
/// </summary>
public class AnimationStates {
  public enum Sheep {
    RUNNING,
    EATING,
    STUCK,
    SCARED,
    DEAD,
    RAM,
    ROLLING,
    SQUASHED
  }
}
