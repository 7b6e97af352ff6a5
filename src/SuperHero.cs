/// <summary>
/// The heroes a runner can switch between; None means no hero chosen.
/// </summary>
public enum SuperHero
{
    None,
    Flash,
    Aquaman,
    Spiderman,
    Superman,
    Hulk,
    Antman,
    InvisibleWomen
}
