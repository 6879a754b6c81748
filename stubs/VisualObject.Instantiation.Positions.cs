// Host stand-in: PELTELOR.ElreVia.VisualObject, the source position of the visual editors: flags and a value packed into one long.
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Packs a visual editor position into a long: bits 0..31 hold the value (an element number in
    /// bits 0..15 with a type node id in bits 16..31, or a hotkey id, or a general or client
    /// position), bits 32..47 hold the flags. Bits 48..63 are left for sub positions that callers
    /// combine with it; they are ignored when a position is read. Setting a Position without flag
    /// bits only sets the value and keeps the flags already set.
    /// </summary>
    public class VisualSourcePosition : IVisualSourcePosition12
    {
        private const int FlagHotkey = 0x0001;
        private const int FlagHotkeyAction = 0x0002;
        private const int FlagHotkeyKey = 0x0004;
        private const int FlagInstantiation = 0x0008;
        private const int FlagVisuManagerGeneral = 0x0010;
        private const int FlagTextlist = 0x0020;
        private const int FlagTextlistFont = 0x0040;
        private const int FlagTextlistSize = 0x0080;
        private const int FlagVisuClient = 0x0100;
        private const int FlagElement = 0x0200;
        private const int FlagElementName = 0x0400;
        private const int FlagTypeNode = 0x0800;

        private int _flags;
        private uint _value;

        public long Position
        {
            get { return ((long)_flags << 32) | _value; }
            set
            {
                int flags = (int)((value >> 32) & 0xFFFF);
                if (flags != 0)
                    _flags = flags;
                _value = (uint)(value & 0xFFFFFFFF);
            }
        }

        public bool HotkeyPosition
        {
            get { return GetFlag(FlagHotkey); }
            set { SetFlag(FlagHotkey, value); }
        }

        public bool IsHotkeyActionPosition
        {
            get { return GetFlag(FlagHotkeyAction); }
            set { SetFlag(FlagHotkeyAction, value); }
        }

        public bool IsHotkeyKeyPosition
        {
            get { return GetFlag(FlagHotkeyKey); }
            set { SetFlag(FlagHotkeyKey, value); }
        }

        public bool IsInstantiationPosition
        {
            get { return GetFlag(FlagInstantiation); }
            set { SetFlag(FlagInstantiation, value); }
        }

        public bool IsVisuManagerGeneralPosition
        {
            get { return GetFlag(FlagVisuManagerGeneral); }
            set { SetFlag(FlagVisuManagerGeneral, value); }
        }

        public int VisuManagerGeneralPosition
        {
            get { return (int)_value; }
            set { _value = (uint)value; }
        }

        public bool VisuManagerTextlistPosition
        {
            get { return GetFlag(FlagTextlist); }
            set { SetFlag(FlagTextlist, value); }
        }

        public bool IsTextlistFontPosition
        {
            get { return GetFlag(FlagTextlistFont); }
            set { SetFlag(FlagTextlistFont, value); }
        }

        public bool IsTextlistSizePosition
        {
            get { return GetFlag(FlagTextlistSize); }
            set { SetFlag(FlagTextlistSize, value); }
        }

        public bool IsVisuClientPosition
        {
            get { return GetFlag(FlagVisuClient); }
            set { SetFlag(FlagVisuClient, value); }
        }

        public int VisuClientPosition
        {
            get { return (int)_value; }
            set { _value = (uint)value; }
        }

        /// <summary>Whether the position points at an element (then <see cref="ElementNumber"/> is valid).</summary>
        public bool IsElementPosition
        {
            get { return GetFlag(FlagElement); }
        }

        public short ElementNumber
        {
            get { return (short)(_value & 0xFFFF); }
        }

        public void SetElementNumber(short nElementNumber)
        {
            SetFlag(FlagElement, true);
            _value = (_value & 0xFFFF0000) | (ushort)nElementNumber;
        }

        public void SetTypeNodeId(short nTypeNodeId)
        {
            SetFlag(FlagTypeNode, true);
            _value = (_value & 0x0000FFFF) | ((uint)(ushort)nTypeNodeId << 16);
        }

        public void SetElementName(bool bElementName)
        {
            SetFlag(FlagElementName, bElementName);
        }

        private bool GetFlag(int flag)
        {
            return (_flags & flag) != 0;
        }

        private void SetFlag(int flag, bool bSet)
        {
            _flags = bSet ? _flags | flag : _flags & ~flag;
        }
    }
}
