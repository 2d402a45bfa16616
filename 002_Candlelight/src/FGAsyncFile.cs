/*
 * Reads or writes a whole file on a thread pool worker while the caller polls IsBusy and IsDone.
 * One instance holds one path and one data buffer, so a new ReadBytes or WriteBytes replaces the
 * previous ones. Exceptions are swallowed: a failed read leaves data null, and a failed write
 * still ends with done set.
 */
using UnityEngine;
using System.IO;
using System;
using System.Security.Cryptography;
using System.Threading;

public class FGAsyncFile
{
	private byte[] data = null;
	private string path;
	
	private bool busy = false;
	private bool done = false;
	
	/// <summary>
	/// Applied to the pool thread when the queued work item starts to run.
	/// </summary>
	private System.Threading.ThreadPriority priority = System.Threading.ThreadPriority.Normal;
	
	public FGAsyncFile()
	{

	}
	
	public void SetPriority( System.Threading.ThreadPriority priority )
	{
		this.priority = priority;
	}
	
	public void WriteCurrentData( string path )
	{
		WriteBytes(path, data);
	}
	
	public void WriteBytes ( string path, byte[] bytes )
	{
		// The buffer is cleared and then set to the given bytes, so WriteCurrentData passes its
		// own buffer through unchanged.
		data = null;
		busy = true;
		done = false;
		this.path = path;
		this.data = bytes;

		ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadWriteBytes));
	}
	
	private void ThreadWriteBytes( object stateInfo )
	{
		Thread.CurrentThread.Priority = priority;

		try
		{
			// The parent directory is created first, so writing into a folder that does not exist
			// yet still works.
			Directory.CreateDirectory(Directory.GetParent(path).ToString());
			File.WriteAllBytes(path, data);
		}
		catch( Exception )
		{
		}
		// done is set before busy is cleared, so a caller that sees busy as false also sees done
		// as true.
		done = true;
		busy = false;
	}
	
	public void ReadBytes ( string path )
	{
		data = null;
		busy = true;
		done = false;
		this.path = path;

		ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadReadBytes));
	}
	
	private void ThreadReadBytes( object stateInfo )
	{
		Thread.CurrentThread.Priority = priority;
		
		try
		{
			// On any failure data stays null, so ContainData reports false.
			data = File.ReadAllBytes( path );
		}
		catch( Exception )
		{
			
		}
		done = true;
		busy = false;
	}
	
	/// <summary>
	/// Only drops the buffer; path and flags keep their values.
	/// </summary>
	public void Dispose()
	{
		data = null;
	}
	
	public bool IsBusy()
	{
		return busy;
	}
	
	public bool IsDone()
	{
		return done;
	}
	
	public bool ContainData()
	{
		return data != null;
	}
	
	public byte[] GetData()
	{
		return data;
	}
	
	public void SetData( byte[] data )
	{
		this.data = data;
	}
}
