namespace Teldanor.AIS.Sentences
{
    // The place for the transponder sentence types; the transponders build their sentences as
    // text and no type of this namespace is used yet.
}
