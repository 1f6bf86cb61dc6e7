/*
 * Keeps park and car state for the player and for the visited friend, filled from network
 * messages. The first HandleModule acknowledges park request results by firing the pending
 * FamilyNetTip finish callback. The second parses data modules 650 (parks), 651 (car storage) and
 * 652 (car limit). Park and Car read their fields from the stream in a fixed order, and their
 * earnings come from config lookups. CarConf, ParkConf and CarportExpand are built from XML
 * attributes.
 */
using System.Collections;
using System.Collections.Generic;
using AlnoLor;
using LTNet;
using System;
using RalmeBex;
using UnityEngine;

public class ParkSystemManager : LTComm.Singleton<ParkSystemManager>
{
	public List<Park> SelfParks = new List<Park>();
	public List<Park> FriendParks = new List<Park>();
	public List<Car> SelfCars = new List<Car>();
	private int carCountLimit = 0;
	private ulong friendUid;
	/// <summary>
	/// Starts true, so GetParksData sends a direct request until something sets this false.
	/// </summary>
	public bool GotParksMsg = true;
	
	#region get data from net
	public bool HandleModule(uint msgCode, byte mResult)
	{
		switch (msgCode)
		{
			case 657744:
			case 657745:
			case 657746:
			case 657747:
			case 657748:
			case 657749:
			case 657750:
			case 657751:
			case 657752:
			case 657753:
				// Only a zero result with a pending finish callback completes the tip;
				// timeoutCallback is cleared first. Every listed code returns true, whatever the
				// result.
				if(FamilyNetTip.instance != null && mResult == 0 && FamilyNetTip.instance.finishCallback != null)
				{
					FamilyNetTip.instance.timeoutCallback = null;
					FamilyNetTip.instance.finishCallback((int)msgCode);
				}
				return true;
		}
		return false;
	}
	
	public bool HandleModule(ushort dataModCode, DataStream reader)
	{
		int count = 0;
		switch (dataModCode)
		{
			case 650:
				long uid = reader.ReadInt64();
				// A count of 1 is a single-park update merged into the existing list with a change
				// notice. Any other count, including 0, replaces the list without a notice.
				count = reader.ReadByte();
				// Any uid other than the own one is written to the friend list, whether or not it
				// matches FriendUid.
				if(uid == (long)SelfUid)
				{
					if(count.Equals(1))
					{
						Park parkdata = new Park(reader);
						// A single update is dropped when the list is still empty, so it cannot
						// start a list.
						if(parkdata != null && SelfParks.Count > 0)
						{
							RefreshParksData(parkdata, SelfParks);
							MarketNotifications.RaiseParkDataChange(SelfUid);
						}
						
					}
					else
					{
						SelfParks.Clear();
						for (int i = 0; i < count; i++)
						{
							Park Park = new Park(reader);
							SelfParks.Add(Park);
						}
					}
							
				}
				else
				{
					if(count.Equals(1))
					{
						Park parkdata = new Park(reader);
						if(parkdata != null && FriendParks.Count > 0)
						{
							RefreshParksData(parkdata, FriendParks);
							MarketNotifications.RaiseParkDataChange(FriendUid);
						}
						
					}
					else
					{
						FriendParks.Clear();
						for (int i = 0; i < count; i++)
						{
							Park Park = new Park(reader);
							FriendParks.Add(Park);
						}
					}
					
				}
				
				return true;
				
			case 651:
				SelfCars.Clear();
				// The car limit byte comes before the count, and the stored cars are fully
				// replaced.
				carCountLimit = reader.ReadByte();
				count = reader.ReadByte();
				for (int i = 0; i < count; i++)
				{
					Car storageCar = new Car(reader);
					SelfCars.Add(storageCar);
				}
				MarketNotifications.RaiseCarDataChange();
				return true;
			case 652:
				carCountLimit = reader.ReadByte();
				
				return true;
		}
		return false;
	}

	/// <summary>
	/// Replaces every entry with the same id; a park with no match is discarded.
	/// </summary>
	public void RefreshParksData(Park parkData, List<Park> parksData)
	{
		for(int i = 0; i < parksData.Count; i++)
		{
			if(parkData.id == parksData[i].id)
			{
				parksData[i] = parkData;
			}
		}
	}
	#endregion
	public int CarCountLimit
	{
		get{
			return carCountLimit;
		}
		set
		{
			carCountLimit = value;
		}
	}
	
	public ulong FriendUid
	{
		get
		{
			return friendUid;
		}
		set
		{
			friendUid = value;
		}
	}
	
	public ulong SelfUid
	{
		get
		{
			// Read live from GameCenter on each access.
			return GameCenter.Instance.joyId;
		}
	}
	
	public Park GetParkById(int id, bool isSelf = true)
	{
		if(isSelf)
		{
			return SelfParks.Find(v => v.id == id);
		}
		
		return FriendParks.Find(v => v.id == id);
	}
	
	public Vector3 GetParkPosition(int id, MarketLevel marketLevel)
	{
		int level = (int)marketLevel;
		if(level <= 4)
		{
			// Park ids are 1-based indexes into the layout arrays, so id 3 uses element 2. Market
			// levels up to 4 use the small layout.
			return GlobalConfigSingleton.config.ParksPosSmall[id - 1];
		}
		return GlobalConfigSingleton.config.ParksPosLarge[id - 1];
	}
	
	public Vector3 GetParkTipsPosition(MarketLevel marketLevel)
	{
		int level = (int)marketLevel;
		if(level <= 4)
		{
			return GlobalConfigSingleton.config.ParksTipsPosSmall;
		}
		return GlobalConfigSingleton.config.ParksTipsPosLarge;
	}
	
	public bool PrevParkUnlock(int parkId)
	{
		bool check = false;
		// Parks 1 to 3 always pass. Later parks need park id-1 to be unlocked, and an unknown
		// predecessor gives false.
		if(parkId < 4) 
		{
			check = true;
		}
		else if(SelfParks != null && SelfParks.Count > 0)
		{
			Park prevPark = SelfParks.Find(v => v.id == parkId - 1);
			if(prevPark != null) check = prevPark.isUnlock;
		}
		return check;
	}
	
	/// <summary>
	/// 存储车的数量
	/// </summary>
	/// <returns></returns>
	public int GetStorageCarsNum()
	{
		return SelfCars.Count;
	}

	/// <summary>
	/// 停放时间已达上限的车数量
	/// </summary>
	/// <returns></returns>
	public int GetCarArriveMaxTime()
	{		
		int carArriveMaxTimeCount = 0;
		if(SelfCars != null && SelfCars.Count > 0)
		{			
			for(int i=0; i<SelfCars.Count;++i)
			{
				// Counts in-use cars whose elapsed time since parkTimeStart, which is stored as
				// the raw value divided by 1000, has reached the car's maximum.
				if(SelfCars[i].isUse && SVTime.ServerTimeUnix() - SelfCars[i].parkTimeStart >= SelfCars[i].parkTimeMax)
				{					
					carArriveMaxTimeCount++;
				}
			}
		}		
		return carArriveMaxTimeCount;
	}
	
	public static void UpdateCarDatas()
	{
		FmRequest.Send(657746u);
	}
}

public class Park
{
	public int id;
	public int level;
	public bool isUnlock;
	public int carId;
	public int earnings;
	public long carUid;
	public string carUserName;
	public int carUserHeadIcon;
	public Car car;
	
	/// <summary>
	/// Fields are read in stream order, and the car block follows only when carId is not -1. C#
	/// evaluates arguments left to right, so the Car arguments consume the stream in order.
	/// </summary>
	public Park(DataStream reader)
	{
		id = reader.ReadInt32();
		level = reader.ReadInt32();
		isUnlock = reader.ReadByte() == 1;
		carId = reader.ReadInt32();
		if(carId != -1)
		{
			carUid = reader.ReadInt64();
			carUserName = reader.ReadString16();
			carUserHeadIcon = reader.ReadInt32();
			
			car = new Car(carId, reader.ReadInt32(), reader.ReadInt64(), reader.ReadInt64());
		}
	}
	
	public float rate
	{
		get
		{
			return MarketConfManager.instance.GetParkConf(id, level).earnRate;
		}
	}
	
	public ParkConf parkConf
	{
		get
		{
			return MarketConfManager.instance.GetParkConf(id, level);
		}
	}
	
	public int GetParkEarn(int ParkTimes)
	{
		int earn = 0;
		if(ParkTimes <= car.parkTimeMax)
		{
			// ParkTimes/60 is integer division into whole minutes: 150 s gives 2, so with preEarn
			// 10 and rate 1.5 the result is 30. Time is capped at the car's maximum, and a park
			// without a car has car null.
			earn = Convert.ToInt32(ParkTimes/60 * car.preEarn*rate);
		}
		else 
		{
			earn = Convert.ToInt32(car.parkTimeMax/60 * car.preEarn*rate);
		}
		return earn;
	}
}

public class Car
{
	public int id;
	public int level;
	public bool isUse;
	public long uid;
	public long parkTimeStart;
	public long buyTime;
	
	public int parkId = -1;
	public int parkLevel = -1;
	public Car(DataStream reader)
	{
		id = reader.ReadInt32();
		level = reader.ReadInt32();
		isUse = reader.ReadByte() == 1;
		uid = reader.ReadInt64();
		// The raw value is divided by 1000, the same as in the other constructor.
		parkTimeStart = reader.ReadInt64()/1000;
		buyTime = reader.ReadInt64();
		parkId = reader.ReadInt32();
		parkLevel = reader.ReadInt32();
	}
	
	public Car(int id, int level, long parkTime, long buyTime)
	{
		this.id = id;
		this.level = level;
		this.parkTimeStart = parkTime/1000;
		this.buyTime = buyTime;
	}
	
	public int preEarn
	{
		get
		{
			return MarketConfManager.instance.GetCarConf(id, level).earn.amount;
		}
	}
	
	public int parkTimeMax
	{
		get
		{
			return MarketConfManager.instance.GetCarConf(id, level).maxParkTime;
		}
	}
	
	public int GetCarEarn(int ParkTimes)
	{
		int earn = 0;
		if(ParkTimes <= parkTimeMax)
		{
			// Uses whole minutes, as Park does. Division truncates toward zero, so -90 gives -1
			// and the result is then clamped to 0.
			earn = ParkTimes/60 * preEarn;
		}
		else 
		{
			earn = parkTimeMax/60 * preEarn;
		}
		
		if(earn < 0)
		{
			earn = 0;
		}
		
		return earn;
	}
}

public class CarLevelComparer : IComparer<Car>
{
	public int Compare(Car car1, Car car2)
    {
        // Orders cars by id, descending.
        return car2.id.CompareTo(car1.id);
    }
}

public class CarConf
{
	public int id;
	public string image;
	public int level;

	public Currency.Item upgradeCurrency;
	public Currency.Item earn;
	public int maxParkTime;

	public string name
	{
		get
		{
			return LanguageConfManager.Instance.GetLanguageStrByKey(string.Format("CarName_{0}", id));
		}
	}
	
	/// <summary>
	/// Each currency attribute keeps only the first item of its parsed list.
	/// </summary>
	public static CarConf Load(XMLNode node)
	{
		return new CarConf
		{
			id = Convert.ToInt32(node.GetValue("@id")),
			image = node.GetValue("@image"),
			level = Convert.ToInt32(node.GetValue("@level")),
			upgradeCurrency = Currency.Item.LoadList(node.GetValue("@upgradeCurrency"))[0],
			earn = Currency.Item.LoadList(node.GetValue("@earn"))[0],
			maxParkTime = Convert.ToInt32(node.GetValue("@maxParkTime"))
		};
	}
}

public class ParkConf
{
	public int id;
	public int level;
	public int upgradeMarketLevel;
	public Currency.Item upgradeCurrency;
	public float earnRate;
	public float earnAdd;

	public static ParkConf Load(XMLNode node)
	{
		return new ParkConf
		{
			id = Convert.ToInt32(node.GetValue("@id")),
			level = Convert.ToInt32(node.GetValue("@level")),
			upgradeMarketLevel = Convert.ToInt32(node.GetValue("@upgradeMarketLevel")),
			upgradeCurrency = Currency.Item.LoadList(node.GetValue("@upgradeCurrency"))[0],
			earnRate = float.Parse(node.GetValue("@earnRate"), System.Globalization.CultureInfo.InvariantCulture),
			earnAdd = float.Parse(node.GetValue("@earnAdd"), System.Globalization.CultureInfo.InvariantCulture)
		};
	}
	
}

public class CarportExpand
{
	public int curCapacity;
	public Currency.Item cost;

	public static CarportExpand Load(XMLNode node)
	{
		return new CarportExpand
		{
			curCapacity = Convert.ToInt32(node.GetValue("@curCapacity")),
			cost = Currency.Item.LoadList(node.GetValue("@cost"))[0]
		};
	}
}
