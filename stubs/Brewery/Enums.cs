// Stands in for the enumerations of the maker's PDF engine (Mirilix Brewery, namespace Mirilix.Brewery.PDFMark).
namespace Mirilix.Brewery.PDFMark
{
	public enum pbSaveAsResultEnu
	{
		StartValue = +1,
		SaveAsSuccessful = 0,
		NoPsFiles = -1,
		ConverterNotAvail = -3,
		FileTypeNotAvail = -4,
		CreateTempTargetPsFailed = -5,
		AddingJobOptionsFailed = -6,
		AddingPsFileFailed = -7,
		AddingPdfMarksFailed = -8,
		ConverterFailed = -9,
		DeleteExistingTargetFailed = -10,
		MoveToTargetFailed = -11,
		ViewerNotInstalled = -12,
		NotRegisteredFailed = -13,
		BlankTargetFileName = -14,
		RegSettingsNotFound = -15,
		UserCancel = -16
	}

	public enum pbColorDepthEnu
	{
		cMonochrome = 0,
		cGrayScale = 1,
		c16Color = 2,
		c256Color = 3,
		c24BitColor = 4
	}

	public enum pbConverterEnu
	{
		Ghostscript = 0
	}

	public enum pbFileTypeEnu
	{
		Pdf = 0
	}

	public enum pbPsOrientationEnu
	{
		Portrait = 0,
		Landscape = 1
	}

	public enum pbCompressionEnu
	{
		None = 0,
		Flate = 1
	}

	public enum pbPsFileTypeEnu
	{
		Standard = 0,
		Snapshot = 1,
		AcadPlotter = 2
	}

	public enum pdfTextAlign
	{
		Left = 0,
		Center = 1,
		Right = 2
	}

	public enum ApBlendModeEnum
	{
		NotSet = -1,
		Normal = 0,
		Multiply,
		Screen,
		Overlay,
		Darken,
		Lighten,
		ColorDodge,
		ColorBurn,
		HardLight,
		SoftLight,
		Difference,
		Exclusion
	}

	public enum ApLineCapStyleEnu
	{
		Butt = 0,
		Round = 1,
		Square = 2
	}

	public enum ApLineJoinStyleEnu
	{
		Miter = 0,
		Round = 1,
		Bevel = 2
	}

	public enum ApTextRender
	{
		Fill = 0,
		Stroke = 1,
		FillStroke = 2,
		Invisible = 3,
		FillClip = 4,
		StrokeClip = 5,
		FillStrokeClip = 6,
		Clip = 7
	}
}
