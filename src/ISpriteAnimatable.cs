/// <summary>
/// Pairs a time-based animation step that returns bool with prev and next links between
/// animatables.
/// </summary>
public interface ISpriteAnimatable
{
	bool StepAnim( float time );
	ISpriteAnimatable prev { get; set; }
	ISpriteAnimatable next { get; set; }
}
