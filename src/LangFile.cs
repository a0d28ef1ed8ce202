/*
 * Holds the accumulated JSON token text for one output file.
 */
namespace LocFromCVS
{
    class LangFile
    {
        public string data = "";
    }
}
