/// <summary>
/// WWW_MODE's names go to the server as text in BridgePHP's mode field, so renaming one changes the
/// request; seven enums here have no members.
/// </summary>
public enum GFX { HIGH }
public enum Fade { In, Out }
public enum SN_PLATFORM { PREMIUM, PREMIUM_NO_WWW, WEBGL_PORTALS, PC_INTEL, PC_GAMETOP, WEBGL_VK, WEBGL_KONG, IFREE }
public enum WWW_MODE { LOAD_RATING, SAVE_RESULTS }
public enum MoveType { skybox }
public enum FinishType { space_rocket }
public enum LevelStatus { }
public enum ShareType { }
public enum HelpPage { }
public enum TaskType { }
public enum RazlomDifficulty { }
public enum RatingTab { }
public enum RatingSegment { }
