/*
 * Integer sort-key constants for type tree nodes, ordered by value as name, type, then frame
 * references.
 */
namespace VisuUtilities
{
    internal static class TypeNodeSortFlags
    {
        public const int SORT_FLAG_ELEMENT_NAME = 10;
        public const int SORT_FLAG_ELEMENT_TYPE = 20;

		public const int SORT_FLAG_FRAME_REFERENCES = 80;
    }
}
