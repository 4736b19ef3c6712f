namespace Drarivan.NotateXpressSdk;

/// <summary>
/// class SaveOptions Provides property input for the Worker.SaveAnnotations
/// method.
/// </summary>
public class SaveOptions
{
	/// <summary>
	/// With no initializer, this starts as the AnnotationType member whose value is 0.
	/// </summary>
	private AnnotationType lclAnnotationType;
	/// <summary>
	/// Gets or sets the annotation type, see AnnotationType enum.
	/// </summary>
	public AnnotationType AnnType
	{
		get
		{
			return lclAnnotationType;
		}
		set
		{
			lclAnnotationType = value;
		}
	}

	/// <summary>
	/// All layers are saved by default, so SaveLayer is used only after this is set to false.
	/// </summary>
	private bool lclAllLayers = true;
	/// <summary>
	/// This defaults to false, and the summary says it applies only to Wang WSD output.
	/// </summary>
	private bool lclPreserveWangLayers = false;

	/// <summary>
	/// When set to true, the PreserveWangLayers boolean flag will attempt to
	/// save the Wang native annotations on multiple layers as multiple layers.
	/// NOTE: This property is only applicable to Wang WSD annotation file.
	/// </summary>
	public bool PreserveWangLayers
	{
		get
		{
			return lclPreserveWangLayers;
		}
		set
		{
			lclPreserveWangLayers = value;
		}
	}

	/// <summary>
	/// When set to true (default) the annotations on all layers will be
	/// saved. If set to false, you will only
	/// save the annotations on a specified layer. Set the SaveLayer
	/// property to the desired layer.
	/// </summary>
	public bool AllLayers
	{
		get
		{
			return lclAllLayers;
		}
		set
		{
			lclAllLayers = value;
		}
	}

	/// <summary>
	/// Null means no layer has been chosen. Nothing here checks it against AllLayers.
	/// </summary>
	private Layer? lclLayers = null;

	/// <summary>
	/// Specify the Layer to save the annotation file to.
	/// </summary>
	public Layer? SaveLayer
	{
		get
		{
			return lclLayers;
		}
		set
		{
			lclLayers = value;
		}
	}

	/// <summary>
	/// With no initializer, this starts as the Mapping member whose value is 0.
	/// </summary>
	private Mapping lclMapping;
	/// <summary>
	/// Gets or sets whether saving the annotations will be in absolute pixels
	/// or percentage of image's width and height.
	/// </summary>
	public Mapping Mapping
	{
		get
		{
			return lclMapping;
		}
		set
		{
			lclMapping = value;
		}
	}
	/// <summary>
	/// User data is saved by default.
	/// </summary>
	private bool lclSaveUserData = true;

	/// <summary>
	/// Gets or sets a boolean flag that will disable (FALSE) or enable (TRUE)
	/// the saving of user data in the annotation file.
	/// </summary>
	/// <remarks>
	/// User Data added using the local and global annotation APIs 
	/// WrkrSetLocalUserData, WrkrSetGlobalUserData, LyrrSetLocalUserData and 
	/// LyrrSetGlobalUserData will be ignored when this is set to false. 
	/// User Data added via the user data LBA APIs and UserData property will 
	/// not be effected by this flag.
	/// </remarks>
	public bool SaveUserData
	{
		get
		{
			return lclSaveUserData;
		}
		set
		{
			lclSaveUserData = value;
		}
	}
}
