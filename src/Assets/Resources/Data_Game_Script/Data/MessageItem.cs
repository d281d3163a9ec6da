/*
 * Holds the fields of one message entry and a static loader that reads stored text under the key
 * "MSG_" plus the given number. The loader turns each "message" node of that text into one
 * KaTalkMessage.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageItem
{
	public int msgNo;
	public int msgSender;
	public string msgName;
	public string msgCond;
	public int msgVer;
	public string msgComment;
	public string msgIconUrl;
	public bool msgisHas;
	public bool isActive;
	
	public List<KaTalkMessage>messages;
	
	public static List<KaTalkMessage> LoadMSG(int a_num)
	{
		HString strTxt = new HString(DataManager.GetString("MSG_" + a_num, string.Empty));

		List<KaTalkMessage> resultList = new List<KaTalkMessage>();
		
		List<HString> nodes;

		nodes = strTxt.ParsingXmlAllNodes("message", 0);
		
		for (int i=0; i<nodes.Count; i++)
		{
			HString str = nodes[i];
			// Entries keep the order of the nodes. strName is always left empty here, and the
			// other fields come from the matching child tags of each node.
			resultList.Add(new KaTalkMessage()
				{
					SendIndex = str.ParsingXml("SendUserNo", 0).ToAtoi(),
					message = str.ParsingXml("Data").ToString(),
					strName = string.Empty,
					num = str.ParsingXml("MessageNo").ToAtoi(),
					time = str.ParsingXml("SendDt").ToString(),
					messageType = str.ParsingXml("Type").ToAtoi()
				});
		}
		
		return resultList;
	}
}
