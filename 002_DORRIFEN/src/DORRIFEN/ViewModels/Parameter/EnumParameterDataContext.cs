/*
 * Exposes an enum-typed parameter to the view as a selected index and, for two-valued enums, as an
 * on/off toggle with its two labels. Setting Parameter caches the enumerator values. SelectedIndex
 * and IsOnButtonActive translate between positions in that list and the raw value, storing a new
 * value as both the actual and the pending write value. SelectedIndex changes, or notifications
 * with an empty name, recompute the modified state against the connect value and refresh the
 * labels.
 */
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using DORRIFEN.Controls;
using Jalvetia.Econ.Core.DataModel;
using System;

namespace DORRIFEN.ViewModels.Parameter
{
	public class EnumParameterDataContext : ParameterDataContext
	{
		private string _txtEnabled = "";

		private string _txtDisabled = "";
		private List<uint> _enumeratorValues;

		public override string ParameterName
		{
			get
			{
				string result = "Not found";
				if (Parameter?.EnumParamTypeRef != null)
				{
					// Falls back to "Not found" when there is no parameter or no type reference.
					result = Parameter.GetText(Parameter.EnumParamTypeRef.DisplayNameTextGuid);
				}

				return result;
			}
		}

		public new EnumParameter Parameter
		{
			get
			{
				return (EnumParameter)base.Parameter;
			}
			set
			{
				base.Parameter = value;
				// Caches the enumerator values, and a null parameter gives an empty list. A
				// parameter without a type reference also gives an empty list.
				_enumeratorValues = (value != null ? value.EnumParamTypeRef?.EnumDispTypeRef?.EnumeratorValues : null) ?? new List<uint>();
				// Refreshes every binding, since the index, toggle and labels all depend on the
				// new list.
				OnAllPropertiesChanged();
			}
		}

		protected override void OnPropertyChanged(PropertyChangedEventArgs args)
		{
			base.OnPropertyChanged(args);

			if (args.PropertyName == "SelectedIndex" || args.PropertyName == string.Empty)
			{
				if (Parameter != null)
				{
					// A value that differs from the connect value marks the control as modified.
					// Matching it again marks it verified.
					WasModified = Parameter.ActualValue != Parameter.ConnectValue;
					Modified = ((!WasModified) ? ValueModifiedState.CtrlParVerified : ValueModifiedState.CtrlParModified);
					UpdateBoolParamTexts(Parameter);
				}
			}
		}

		public string TxtEnabled
		{
			get
			{
				return _txtEnabled;
			}
			set
			{
				_txtEnabled = value;
				OnPropertyChanged("TxtEnabled");
			}
		}

		public string TxtDisabled
		{
			get
			{
				return _txtDisabled;
			}
			set
			{
				_txtDisabled = value;
				OnPropertyChanged("TxtDisabled");
			}
		}

		/// <summary>
		/// Linear search: with values 5 and 9, value 9 gives 1, and a value not in the list gives
		/// -1.
		/// </summary>
		private int GetEnumIndexByEnumValue(uint aValue)
		{
			int num = 0;
			foreach (uint enumeratorValue in Parameter.EnumParamTypeRef.EnumDispTypeRef.EnumeratorValues)
			{
				if (aValue == enumeratorValue)
				{
					return num;
				}

				num++;
			}

			return -1;
		}

		private void UpdateBoolParamTexts(BaseParameter param)
		{
			if (param == null)
			{
				throw new ArgumentNullException("param");
			}
			
			string[] displayNames = Parameter.EnumParamTypeRef?.EnumDispTypeRef?.DisplayNames;
			// Only two-entry enums get labels, with the second entry as the enabled text and the
			// first as the disabled text. In every other case the previous texts stay.
			if (displayNames != null && displayNames.Length == 2) 
			{
				TxtEnabled = displayNames[1];
				TxtDisabled = displayNames[0];
			}
			
		}

		public uint UndoValue { get; set; }

		public bool IsOnButtonActive
		{
			get
			{
				int num = 0;
				if (Parameter != null)
				{
					// With values 0 and 1 and an actual value of 1, the index is 1, so the toggle
					// shows on. A value missing from the list gives -1 and reads as off.
					num = _enumeratorValues.IndexOf(Parameter.ActualValue);
				}

				return num > 0;
			}

			set
			{
				// Off selects the first enumerator and on selects the second. ElementAtOrDefault
				// gives 0 when the list is too short.
				int num = (value ? 1 : 0);
				uint num2 = _enumeratorValues.ElementAtOrDefault(num);
				if (Parameter.ActualValue != num2)
				{
					UndoValue = Parameter.ActualValue;
					Parameter.ActualValue = num2;
					Parameter.PendingWriteValue = num2;
					Modified = ((!WasModified) ? ValueModifiedState.CtrlParVerified : ValueModifiedState.CtrlParModified);
				}

				OnPropertyChanged("IsOnButtonActive");
				OnAllPropertiesChanged();
			}
		}

		public int SelectedIndex
		{
			get
			{
				// An actual value outside the list, or no parameter at all, shows as the first
				// entry.
				if (Parameter != null && _enumeratorValues.Contains(Parameter.ActualValue))
				{
					return _enumeratorValues.IndexOf(Parameter.ActualValue);
				}

				return 0;
			}

			set
			{
				if (Parameter != null)
				{
					UndoValue = Parameter.ActualValue;
					// An out-of-range index writes 0, since ElementAtOrDefault returns the
					// default.
					Parameter.ActualValue = _enumeratorValues.ElementAtOrDefault(value);
					Parameter.PendingWriteValue = _enumeratorValues.ElementAtOrDefault(value);
					Parameter.WasModified = Parameter.ConnectValue != _enumeratorValues.ElementAtOrDefault(value);
					// The override above watches for this name to recompute WasModified, Modified
					// and the labels.
					OnPropertyChanged("SelectedIndex");
				}
			}
		}
	}
}
