// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.VisualStyles that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IStyleListItem
    {
    }

    public interface IStylePreviewControlFactory
    {
    }

    public interface IStyleListHelper3
    {
    }

    public interface IStyleUtilities
    {
    }

    public interface IVisualizationStylesRepository2
    {
    }


    public interface IVisualizationStyle
    {
    }

    public interface IVisualizationStyleEntry
    {
    }

    public interface IVisualizationStyleFont
    {
    }

    public interface INamedStyleFont
    {
    }

    public interface IFontDescription
    {
    }
}
