/*
 * Decodes employee-work server messages and keeps the results in static lists that other classes
 * read. HandleModule looks up a message code in HandleModuleList and hands the DataStream to the
 * matching reader. That reader parses fields in wire order, fills infoList, countList or
 * workStarList, and then calls whichever static Action callback is subscribed. HandleMsg handles
 * replies that carry only a result byte, and UpdateMsgAwardInfoDatas sends a request. All state is
 * static, so every subscriber sees the same lists, and later messages clear or extend them in
 * place.
 */
using System;
using System.Collections.Generic;
using LTNet;
public class EmployeeNetAssist
{

    /// <summary>
    /// Built on the first access of HandleModuleList, where message codes 671, 672 and 673 are
    /// mapped to their readers.
    /// </summary>
    private static Dictionary<int, Action<DataStream>> _handleModuleList;
    public static Action<List<ShopWorkInfo>, long> UpdateWorkInfoList;
    public static Action<List<ShopWorkCount>> UpdateWorkCount;
    public static Action<SelfWorkInfo> UpdateSelfWorkInfo;
    public static Action<ShopWorkInfo> UpdateWorkInfo;
    public static Action<ShopAwardInfo> UpdateAward;
    public static Action<List<WorkStar>> UpdateWorkStar;

    /// <summary>
    /// Set to true at the end of HandleWorkInfo, even after a parse exception, but not when visit
    /// mode makes it return early.
    /// </summary>
    public static bool isConnect = false;
    public static SelfWorkInfo selfWorkInfo = new SelfWorkInfo();

    /// <summary>
    /// HandleWorkInfo clears and refills this list and HandleGetWork appends to it; once created,
    /// the same list object is reused.
    /// </summary>
    public static List<ShopWorkInfo> infoList;
    public static List<ShopWorkCount> countList;
    /// <summary>
    /// Holds only the current user's star work entries; EmployeeStar looks up its entry here by
    /// starID in Start, so the list must be non-null by then.
    /// </summary>
    public static List<WorkStar> workStarList;

    /// <summary>
    /// EmployeeStar subscribes to this and resets its display when it is passed the exact WorkStar
    /// instance it holds.
    /// </summary>
    public static Action<WorkStar> StarEndWord;


    public static Dictionary<int, Action<DataStream>> HandleModuleList
    {
        get
        {
            // The table is created lazily, so the first HandleModule call builds it and later
            // calls reuse it.
            if (_handleModuleList == null)
            {
                _handleModuleList = new Dictionary<int, Action<DataStream>>();
                //工作信息
                _handleModuleList.Add(671, HandleWorkInfo);
                //接收工作
                _handleModuleList.Add(672, HandleGetWork);
                //提交工作
                _handleModuleList.Add(673, HandleEndWork);
            }
            return _handleModuleList;
        }
    }

    //提交工作
    private static void HandleEndWork(DataStream reader)
    {
        // Fields are read in the exact order the message carries them; reordering these reads
        // would misalign every later value.
        ShopAwardInfo info = new ShopAwardInfo();
        info.EmployerID = reader.ReadInt64();
        info.ShopId = reader.ReadInt32();
        info.Count = reader.ReadInt32();
        info.EmployeeID = reader.ReadInt64();
        info.starID = reader.ReadInt32();

        // Only the award callback is raised; none of the static lists change.
        if (UpdateAward != null)
        {
            UpdateAward(info);
        }
    }
    //接收工作
    private static void HandleGetWork(DataStream reader){
        // Every field is read into a local in wire order before any shared list is modified.
        int workTime = reader.ReadInt32();
        int shopId = reader.ReadInt32();
        int coinAddition = reader.ReadInt32();
        int pointAddition = reader.ReadInt32();
        int coinAward = reader.ReadInt32();
        long employeeID = reader.ReadInt64();
        string workerName = reader.ReadString8();
        int workerFace = reader.ReadInt32();
        int workerLevel = reader.ReadInt32();
        string workerBirthday = reader.ReadString8();
        long endTime = reader.ReadInt64();
        long employerId = reader.ReadInt64();
        int starID = reader.ReadInt32();
        int starLevel = reader.ReadInt32();

        ShopWorkInfo info = null;
        if (infoList == null)
            infoList = new List<ShopWorkInfo>();
        info = new ShopWorkInfo();
        // Appended without checking for an existing entry for the same shop or worker, so a
        // repeated message adds a second entry.
        infoList.Add(info);
        info.WorkTime = workTime;
        info.ShopId = shopId;
        info.CoinAddition = coinAddition;
        info.PointAddition = pointAddition;
        info.CoinAward = coinAward;
        info.EmployeeID = employeeID;
        info.WorkerName = workerName;
        info.WorkerFace = workerFace;
        info.WorkerLevel = workerLevel;
        info.WorkerBirthday = workerBirthday;
        info.EndTime = endTime;
        info.EmployerID = employerId;
        info.starID = starID;
        info.starLevel = starLevel;

        if (workStarList == null)
            workStarList = new List<WorkStar>();

        // Only the current user's work creates a star entry, and only when no entry with the same
        // starID exists, so a repeated message does not duplicate it.
        WorkStar w = workStarList.Find(v => v.starID == info.starID && info.EmployeeID == (long)SocialNet.UserID);
        if (w == null && info.EmployeeID == (long)SocialNet.UserID)
        {
            w = new WorkStar();
            w.EmployerID = info.EmployerID;
            w.starID = info.starID;
            w.shopID = info.ShopId;
            w.endTime = info.EndTime;
            // endTime is divided by 1000 and added to the server's current Unix time; for example,
            // endTime 90000 at server time 1000 gives endTimeStamp 1090.
            w.endTimeStamp = w.endTime / 1000 + SVTime.ServerTimeUnix();
            workStarList.Add(w);
        }

        if (UpdateWorkInfo != null)
            UpdateWorkInfo(info);


    }
    //工作信息
    private static void HandleWorkInfo(DataStream reader)
    {
        try{
            // Lists are cleared rather than replaced, so references already handed to subscribers
            // see the new contents.
            if (infoList == null){
                infoList = new List<ShopWorkInfo>();
            }else{
                infoList.Clear();
            }

            if (countList == null){
                countList = new List<ShopWorkCount>();
            }else{
                countList.Clear();
            }

            long employerId = reader.ReadInt64();
            // Each section count is a single byte, so a section holds at most 255 entries.
            int infoSize = reader.ReadByte();

            for (int i = 0; i < infoSize; i++)
            {
                ShopWorkInfo info = new ShopWorkInfo();
                // The employer ID is sent once for the whole section and copied into each entry.
                info.EmployerID = employerId;
                info.WorkTime = reader.ReadInt32();
                info.ShopId = reader.ReadInt32();
                info.CoinAddition = reader.ReadInt32();
                info.PointAddition = reader.ReadInt32();
                info.CoinAward = reader.ReadInt32();

                info.EmployeeID = reader.ReadInt64();
                info.WorkerName = reader.ReadString8();
                info.WorkerFace = reader.ReadSInt32();
                info.WorkerLevel = reader.ReadInt32();
                info.WorkerBirthday = reader.ReadString8();
                info.EndTime = reader.ReadInt64();
                info.starID = reader.ReadInt32();
                info.starLevel = reader.ReadInt32();

                infoList.Add(info);
   
            }


            // The work-list callback fires before the count section is read, so subscribers still
            // get it if a later read throws.
            if (UpdateWorkInfoList != null)
                UpdateWorkInfoList(infoList, employerId);

            infoSize = reader.ReadByte();
            for (int j = 0; j < infoSize; j++)
            {
                ShopWorkCount info = new ShopWorkCount();
                info.ShopId = reader.ReadInt32();
                info.Count = reader.ReadInt32();
                info.CoinAddition = reader.ReadInt32();
                info.PointAddition = reader.ReadInt32();
                countList.Add(info);



            }

                if (UpdateWorkCount != null)
                    UpdateWorkCount(countList);


            // In visit mode the star section is not read, workStarList keeps its previous content,
            // and the return skips setting isConnect.
            if(MarketHud.isVisitMode){
                return;
            }
            if (workStarList == null)
                workStarList = new List<WorkStar>();
            else
                workStarList.Clear();

            infoSize = reader.ReadByte();
            for (int j = 0; j < infoSize; j++)
            {
                WorkStar info = new WorkStar();
                info.EmployerID = reader.ReadInt64();
                info.starID = reader.ReadInt32();
                info.shopID = reader.ReadInt32();
                info.endTime = reader.ReadInt64();
                // Uses the same conversion as HandleGetWork: endTime / 1000 seconds are added to
                // the current server time.
                info.endTimeStamp = info.endTime / 1000 + SVTime.ServerTimeUnix();
                workStarList.Add(info);
            }

            if (UpdateWorkStar != null)
                UpdateWorkStar(workStarList);



        }catch(Exception e){
            // A read failure is only logged; the lists keep whatever was parsed before it, and
            // callbacks already made are not undone.
            LtLog.Warning(e.Message);
        }


        isConnect = true;
        LtLog.Info("socket", "HandleWorkInfo");
    }

    internal static bool HandleModule(UInt32 msgCode, DataStream mResult)
    {
        // Unknown codes return false so the caller can try other handlers; the uint code is cast
        // to int for the lookup.
        if (!HandleModuleList.ContainsKey((int)msgCode)) return false;
        //调用处理方法
        HandleModuleList[(int)msgCode](mResult);
        return true;
    }

    internal static bool HandleMsg(UInt32 msgCode, byte mResult)
    {
        switch (msgCode)
        {
            case 657778:
            case 657779:
                // Only a zero result triggers the callback, but either listed code still returns
                // true whatever the result.
                if (mResult == 0)
                {
                    if ((RalmeBex.FamilyNetTip.instance != null) && (RalmeBex.FamilyNetTip.instance.finishCallback != null))
                    {
                        // Clearing timeoutCallback first means FamilyNetTip holds no timeout
                        // handler once the finish callback has run.
                        RalmeBex.FamilyNetTip.instance.timeoutCallback = null;
                        RalmeBex.FamilyNetTip.instance.finishCallback((int)msgCode);
                    }
                }
                break;
            default:
                // Codes other than the two listed return false and are left for other handlers.
                return false;
        }
        return true;
    }

    public static void UpdateMsgAwardInfoDatas()
    {
        // Sends a request made of a message code alone, with no payload.
        AlnoLor.FmRequest.Send(657784u);
    }
}
