// Stand-in for I2 Localization (not its code): the game only imports the namespace I2.Loc.
namespace I2.Loc
{
}
