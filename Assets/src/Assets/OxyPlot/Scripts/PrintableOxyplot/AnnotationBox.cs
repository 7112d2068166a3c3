// ReSharper disable AutoPropertyCanBeMadeGetOnly.Global
namespace Assets.OxyPlot.Scripts.PrintableOxyplot
{
	using global::OxyPlot;

	/// <summary>
	/// Text can only be built through AddLine; every other member is a plain auto-property with no
	/// checks.
	/// </summary>
	public class AnnotationBox
	{
		private string _text = string.Empty;
		public string Text {  get { return _text; }}
		/// <summary>
		/// The first non-empty call replaces the empty text and later calls join with a newline, so
		/// AddLine("a") then AddLine("b") gives "a\nb". An empty first line keeps the text empty.
		/// </summary>
		public void AddLine(string text)
		{
			if (_text.Length == 0)
			{
				_text = text;
				return;
			}
			_text = _text + "\n" + text;
		}

		public int TextWidth { get; set; }
		public int TextHeight { get; set; }
		public OxyColor Fill { get; set; }
		public OxyColor Stroke { get; set; }
		public double Thickness { get; set; }
		public string Font { get; set; }
		public double FontSize { get; set; }
		public double FontWeight { get; set; }
		public double Rotate { get; set; }
		public HorizontalAlignment HorizontalAlignment { get; set; }
		public VerticalAlignment VerticalAlignment { get; set; }
		public double Padding { get; set; }
		public double Margin { get; set; }
	}
}
