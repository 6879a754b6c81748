// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.TextList that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TextList
{
    public interface IGlobalTextListSearcher2
    {
    }

    public interface IGlobalTextListObject2 : IGlobalTextListObject
    {
    }

    public interface ITextListObject
    {
    }


    public interface IGlobalTextListObject
    {
    }

    public interface ITextListRow
    {
    }
}
