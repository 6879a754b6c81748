// Host stand-in: PELTELOR.ElreVia.PropertyView, the property view's editor factories.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewEditorFactory
    {
    }
}
