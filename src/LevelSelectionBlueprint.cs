/// <summary>
/// Immutable level-select entry holding name, picture and description strings, a scene target, a
/// preference target and a free flag kept as a string. The constructor fills all of them except the
/// description.
/// </summary>
public class LevelSelectionBlueprint
{
    //Level Name
    public readonly string levelName;
    //Level Desc
    public readonly string levelDesc;
    //Level Pic
    public readonly string levelPic;
    public readonly string sceneTarget;
    public readonly string prefTarget;
    public readonly string isFree;

    //Constructor
    public LevelSelectionBlueprint(string _levelName, string _levelPic, string _sceneTarget, string _prefTarget, string _isFree)
    {
        this.levelName = _levelName;
        this.levelPic = _levelPic;
        this.sceneTarget = _sceneTarget;
        this.prefTarget = _prefTarget;
        this.isFree = _isFree;
    }
}
