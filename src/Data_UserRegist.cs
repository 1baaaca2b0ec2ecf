/// <summary>
/// ユーザー情報登録データ
/// </summary>
public class Data_UserRegist : DataBase
{
    public Data_UserRegist(object obj) : base(obj) { }

	public Data_UserRegist() { }

    //--チャートを取得する編-------------------------------------
    public uint UserId { get; private set; }
    public string UserNickName { get; private set; }
    public string UserName { get; private set; }
    public int Exp { get; private set; }
    public int Level { get; private set; }
    /// <summary>
    /// The AP pair is read only by this class among the data classes here.
    /// </summary>
    public int UserMaxAp { get; private set; }
    public int UserAp { get; private set; }
    public int UserMaxBp { get; private set; }
    public int UserBp { get; private set; }
    public string LoginHash { get; private set; }
    public int MasterVersion { get; private set; }
    public int DownloadVersion { get; private set; }
    public string IxnetecPassword { get; private set; }
    public string PlayerId { get; private set; }

    /// <summary>
    /// Reads camelCase keys such as "userID" and "loginHash", unlike the snake_case keys Data_User
    /// reads for similar values.
    /// </summary>
    public override void Init(object obj)
    {
        base.Init(obj);

        this.UserId = this.getValue<uint>("userID");
        this.UserNickName = this.getValue<string>("userNickname");
        this.UserName = this.getValue<string>("userName");
        this.Exp = this.getValue<int>("exp");
        this.Level = this.getValue<int>("level");
        this.UserMaxAp = this.getValue<int>("userMaxAp");
        this.UserAp = this.getValue<int>("userAp");
        this.UserMaxBp = this.getValue<int>("userMaxBp");
        this.UserBp = this.getValue<int>("userBp");
        this.LoginHash = this.getValue<string>("loginHash");
        this.MasterVersion = this.getValue<int>("masterVersion");
        this.DownloadVersion = this.getValue<int>("downloadVersion");
        // The "password" key is stored as IxnetecPassword.
        this.IxnetecPassword = this.getValue<string>("password");
        // "playerID" is read as a string here, whereas Data_User reads "player_id" as a uint.
        this.PlayerId = this.getValue<string>("playerID");
    }
    //-------------------------------------------
}
