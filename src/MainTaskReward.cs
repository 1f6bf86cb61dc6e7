/*
 * Read-only name and amount for one reward parsed by MainTask.Load.
 */
using UnityEngine;

public class MainTaskReward
{
		int _amount;
		string _name;
		public  MainTaskReward(string str,int num)
		{
				_name=str;
				_amount=num;
		}
		public string name
		{
				get{ return _name;}
		}
		public int num
		{
				get{return _amount;}
		}
}
