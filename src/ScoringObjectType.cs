/// <summary>
/// Kinds of scored object; achievements match hits against these values.
/// </summary>
public enum ScoringObjectType {
    Ring,
    Giraffe,
    Rhino,
    Zebra,
    Elephant,
    Car,
    Pedestrian,
    Military
}
