/*
 * Keeps a TCP connection to host and port and sends queued 4-byte ASCII messages in order, at most
 * one per frame. Update opens a connection when there is none. It drops the attempt and retries
 * after 5 seconds without a connection, and it logs any exception. A coroutine queues "ORBZ" every
 * 5 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public class Networkin : MonoBehaviour
{
    public string host = "game-server.example";
    public int port = 5100;
    TcpClient client;
    List<byte[]> toSend = new List<byte[]>();
    float connTime;

    void Update()
    {
        try
        {
            if(client == null)
            {
                client = new TcpClient();
                client.BeginConnect(host, port, (a) => {}, null);
                connTime = Time.time;
            }
            if(!client.Connected)
            {
                // Measured from the BeginConnect call, so a connection that has not come up within
                // 5 seconds is closed and a new one is opened next frame.
                if(Time.time - connTime > 5)
                {
					client.Close();
					client = null;
                }
                return;
            }
            if(toSend.Count > 0)
            {
                // The head of the queue is removed only after Send returns, so a throwing send
                // leaves it queued.
                client.Client.Send(toSend[0]);
                toSend.RemoveAt(0);
            }
        }
        catch(Exception e)
        {
            Debug.LogException(e, this);
        }
    }

    public static void Send(string msg)
    {
        // Short messages are padded with NUL characters, so "AB" becomes "AB\0\0". Longer messages
        // are dropped.
        while(msg.Length < 4)
            msg += "\0";
        if(msg.Length != 4)
            return;
        FindObjectOfType<Networkin>().toSend.Add(Encoding.ASCII.GetBytes(msg));
    }

	IEnumerator Start()
	{
		while(true)
		{
			yield return new WaitForSeconds(5);
			Send("ORBZ");
		}
	}
}
