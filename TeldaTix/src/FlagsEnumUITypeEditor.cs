using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TeldaTix
{
    /// <summary>
    /// Property grid editor for a [Flags] enum, such as NamedSetPlacement. It drops down a list
    /// with one check box per flag, the flags of the current value ticked, and returns the
    /// combination of the ticked flags (the enum's zero value when none is ticked).
    /// </summary>
    public class FlagsEnumUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// The editor drops down below the property.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Shows the check box list through the editor service and returns the ticked flags.
        /// </summary>
        /// <param name="context">Context of the edited property; its property type is used when
        /// the value is null.</param>
        /// <param name="provider">Provider of the IWindowsFormsEditorService.</param>
        /// <param name="value">The current value.</param>
        /// <returns>
        /// The combination of the ticked flags. The value is returned unchanged when it is not
        /// an enum or no editor service is offered.
        /// </returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            Type enumType = GetEnumType(context, value);
            if (enumType == null || provider == null)
                return value;

            IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (editorService == null)
                return value;

            using (CheckedListBox listBox = this.CreateListBox(enumType, value))
            {
                // DropDownControl returns when the drop-down closes; the ticks are read then.
                editorService.DropDownControl(listBox);
                return GetCheckedValue(enumType, listBox.CheckedItems);
            }
        }

        /// <summary>
        /// Builds the drop-down list: one check box per flag of the enum, ticked when the current
        /// value holds the flag.
        /// </summary>
        /// <param name="enumType">The enum type being edited.</param>
        /// <param name="value">The current value; null ticks nothing.</param>
        /// <returns>A CheckedListBox whose items are the flag values of the enum.</returns>
        public virtual CheckedListBox CreateListBox(Type enumType, object value)
        {
            CheckedListBox listBox = new CheckedListBox();
            listBox.CheckOnClick = true;
            listBox.BorderStyle = BorderStyle.None;
            listBox.IntegralHeight = false;

            ulong current = value == null ? 0UL : ToBits(value);
            foreach (object flag in GetFlags(enumType))
            {
                ulong bits = ToBits(flag);
                listBox.Items.Add(flag, (current & bits) == bits);
            }

            // Tall enough for every item, so the drop-down needs no scroll bar.
            listBox.Height = Math.Max(1, listBox.Items.Count) * listBox.ItemHeight + 4;
            return listBox;
        }

        /// <summary>
        /// Gets the flags of an enum, one per check box: its non-zero members, without those that
        /// only combine other single-bit members, in ascending order of value.
        /// </summary>
        /// <param name="enumType">An enum type.</param>
        /// <returns>The flag values, boxed as the enum type.</returns>
        public static object[] GetFlags(Type enumType)
        {
            if (enumType == null)
                throw new ArgumentNullException("enumType");
            if (!enumType.IsEnum)
                throw new ArgumentException("The type must be an enum.", "enumType");

            List<ulong> values = new List<ulong>();
            ulong singleBits = 0UL;
            foreach (object member in Enum.GetValues(enumType))
            {
                ulong bits = ToBits(member);
                if (bits == 0UL || values.Contains(bits))
                    continue;
                values.Add(bits);
                if ((bits & (bits - 1UL)) == 0UL)
                    singleBits |= bits;
            }

            List<object> flags = new List<object>();
            values.Sort();
            foreach (ulong bits in values)
            {
                bool singleBit = (bits & (bits - 1UL)) == 0UL;
                // A member such as All = A | B would tick along with its parts; it is left out.
                if (!singleBit && (bits & ~singleBits) == 0UL)
                    continue;
                flags.Add(ToEnum(enumType, bits));
            }
            return flags.ToArray();
        }

        /// <summary>
        /// Combines the ticked flags into one value of the enum.
        /// </summary>
        /// <param name="enumType">The enum type being edited.</param>
        /// <param name="checkedFlags">The ticked flags; null or empty gives the zero value.</param>
        /// <returns>The OR of the ticked flags, boxed as the enum type.</returns>
        public static object GetCheckedValue(Type enumType, System.Collections.IEnumerable checkedFlags)
        {
            if (enumType == null)
                throw new ArgumentNullException("enumType");

            ulong result = 0UL;
            if (checkedFlags != null)
            {
                foreach (object flag in checkedFlags)
                {
                    if (flag != null)
                        result |= ToBits(flag);
                }
            }
            return ToEnum(enumType, result);
        }

        private static Type GetEnumType(ITypeDescriptorContext context, object value)
        {
            if (value != null && value.GetType().IsEnum)
                return value.GetType();
            if (context != null && context.PropertyDescriptor != null && context.PropertyDescriptor.PropertyType.IsEnum)
                return context.PropertyDescriptor.PropertyType;
            return null;
        }

        /// <summary>
        /// The bits of an enum value, whatever its underlying type; a negative value of a signed
        /// type keeps the bits of its own size (for example 0x80000000 for int.MinValue).
        /// </summary>
        private static ulong ToBits(object value)
        {
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.SByte:
                    return unchecked((byte)Convert.ToSByte(value, CultureInfo.InvariantCulture));
                case TypeCode.Int16:
                    return unchecked((ushort)Convert.ToInt16(value, CultureInfo.InvariantCulture));
                case TypeCode.Int32:
                    return unchecked((uint)Convert.ToInt32(value, CultureInfo.InvariantCulture));
                case TypeCode.Int64:
                    return unchecked((ulong)Convert.ToInt64(value, CultureInfo.InvariantCulture));
                default:
                    return Convert.ToUInt64(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Boxes the bits as the enum type, through a value of its exact underlying type.
        /// </summary>
        private static object ToEnum(Type enumType, ulong bits)
        {
            object underlying;
            switch (Type.GetTypeCode(Enum.GetUnderlyingType(enumType)))
            {
                case TypeCode.SByte: underlying = unchecked((sbyte)bits); break;
                case TypeCode.Byte: underlying = unchecked((byte)bits); break;
                case TypeCode.Int16: underlying = unchecked((short)bits); break;
                case TypeCode.UInt16: underlying = unchecked((ushort)bits); break;
                case TypeCode.Int32: underlying = unchecked((int)bits); break;
                case TypeCode.UInt32: underlying = unchecked((uint)bits); break;
                case TypeCode.Int64: underlying = unchecked((long)bits); break;
                default: underlying = bits; break;
            }
            return Enum.ToObject(enumType, underlying);
        }
    }
}
