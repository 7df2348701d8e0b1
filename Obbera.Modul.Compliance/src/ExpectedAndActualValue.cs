using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ElnoRex;
using Obbera.UI.Controls;

namespace Obbera.Modul.Compliance
{
	/// <summary>
	/// One row of the manual calibration dialog: the expected value of a gas (the calibration
	/// gas's concentration, read only) and the actual value the analyser showed, typed in, with
	/// the unit behind. The actual value keeps the limit when it differs from the expected one
	/// (zero where none is available) by at most maxDifference.
	/// </summary>
	class ExpectedAndActualValue
	{
		private const int BOX_WIDTH = 70;
		private const int GAP = 5;

		private readonly TTextBox _expected;
		private readonly TTextBox _actual;
		private readonly TLabel _unit;
		private readonly float _maxDifference;
		private readonly string _format;
		private bool _hasExpectedValueAvailable = true;
		private Point _topLeft;

		public ExpectedAndActualValue(string name, Einheit unit, Form parent, float maxDifference, bool isO2)
		{
			_maxDifference = maxDifference;
			_format = isO2 ? "F2" : "F1";
			_expected = new TTextBox { Name = "Expected" + name, Width = BOX_WIDTH, ReadOnly = true, TabStop = false };
			_actual = new TTextBox { Name = "Actual" + name, Width = BOX_WIDTH, Masked = TTextBox.Mask.Float };
			_unit = new TLabel(Unit.GetUnitName(unit), 0, 0);
			parent.Controls.Add(_expected);
			parent.Controls.Add(_actual);
			parent.Controls.Add(_unit);
		}

		public Point TopLeft
		{
			get { return _topLeft; }
			set
			{
				_topLeft = value;
				_expected.Location = value;
				_actual.Location = _hasExpectedValueAvailable ? new Point(_expected.Right + GAP, value.Y) : value;
				_unit.Location = new Point(_actual.Right + GAP, value.Y + 3);
			}
		}

		public Point BottomRight
		{
			get { return new Point(_unit.Right, _actual.Bottom); }
		}

		public Point TopSecondColumn
		{
			get { return _actual.Location; }
		}

		public bool HasExpectedValueAvailable
		{
			get { return _hasExpectedValueAvailable; }
			set
			{
				_hasExpectedValueAvailable = value;
				_expected.Visible = value;
				TopLeft = _topLeft;
			}
		}

		public float Expected
		{
			set { _expected.Text = value.ToString(_format); }
		}

		// The typed actual value; null while it is no number.
		public float? Actual
		{
			get { return Parse(_actual.Text); }
		}

		// Lines up the actual columns of this row and the other at the further right of the two.
		public void Align(ExpectedAndActualValue other)
		{
			int left = Math.Max(_actual.Left, other._actual.Left);
			foreach (ExpectedAndActualValue row in new[] { this, other })
			{
				row._actual.Left = left;
				row._unit.Left = row._actual.Right + GAP;
			}
		}

		public bool WasFilledOut
		{
			get { return _actual.Text.Trim().Length > 0; }
		}

		public bool HasValidValues
		{
			get { return null != Actual && (!_hasExpectedValueAvailable || null != Parse(_expected.Text)); }
		}

		public bool IsValueInRange
		{
			get
			{
				float expected = _hasExpectedValueAvailable ? Parse(_expected.Text) ?? 0 : 0;
				return HasValidValues && Math.Abs(Actual.Value - expected) <= _maxDifference + 1e-4f;
			}
		}

		private static float? Parse(string text)
		{
			float value;
			return float.TryParse(text.Trim(), NumberStyles.Float, NumberFormatInfo.CurrentInfo, out value) ? value : (float?)null;
		}
	}
}
