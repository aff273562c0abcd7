/*
 * Delegate signatures for reporting keyword matches, label text and progress maximum.
 */
using DataEntityLayer;

namespace BussinessLogicForwardLayer
{
    public delegate void DelDisplayBookMatches(KeywordMatches bookMatches);
    public delegate void del_UpdateLabel(string newText);
    public delegate void del_updateProgress(int maxValue);
}
