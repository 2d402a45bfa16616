/*
 * Runs AsyncThread on a new thread and OnMainThread as a coroutine on the executor, both at the
 * same time. The state stays RUNNING from start until both have finished, and whichever finishes
 * last sets READY. Abort stops the coroutine, aborts the thread and calls OnAbort.
 */
using UnityEngine;
using System.Collections;
using System.Threading;

public abstract class FGAsyncTask {
	
	public enum AsyncTaskState {
		READY		= 0,
		RUNNING		= 1
	}

	private Thread thread;
	
	private AsyncTaskState currentTaskState;
	
	private MonoBehaviour executor;
	
	private System.Threading.ThreadPriority priority;
	private IEnumerator RoutineTaskContainer;
			
	private IEnumerator RoutineTask;
	
	/// <summary>
	/// priority is left at its default of zero, which is ThreadPriority.Lowest.
	/// </summary>
	public FGAsyncTask( MonoBehaviour gameObjectExecutor )
	{
		this.executor = gameObjectExecutor;
	}
	
	public FGAsyncTask( MonoBehaviour gameObjectExecutor, System.Threading.ThreadPriority priority )
	{
		this.executor = gameObjectExecutor;
		this.priority = priority;
	}
	
	/// <summary>
	/// Calls made while the task is running are ignored.
	/// </summary>
	public void start()
	{
		if (GetState() == AsyncTaskState.RUNNING)
			return;

		currentTaskState = AsyncTaskState.RUNNING;
		// Set before the worker starts, so a worker that ends first leaves READY to RoutineMainThread.
		RoutineTask = OnMainThread( );
		
		thread = new Thread( new ThreadStart( ProcessAsyncThread ) );
		thread.Priority = priority;
		thread.Start();
	
		// The wrapper routine is kept so that Abort can stop it.
		executor.StartCoroutine( RoutineTaskContainer = RoutineMainThread( ) );
	}

	/// <summary>
	/// Ignored when READY; OnAbort runs before the state returns to READY.
	/// </summary>
	public void Abort()
	{
		if (GetState () == AsyncTaskState.READY)
			return;
		
		if (RoutineTaskContainer != null)
			executor.StopCoroutine (RoutineTaskContainer);

		RoutineTaskContainer = null;
		
		if (thread != null)
			thread.Abort ();
		thread = null;
		
		OnAbort ();
		
		currentTaskState = AsyncTaskState.READY;
	}

	abstract protected void AsyncThread();
	
	abstract protected IEnumerator OnMainThread( );
	
	abstract protected void OnAbort( );
	
	public AsyncTaskState GetState()
	{
		return currentTaskState;
	}
	
	public Thread GetAsyncThread()
	{
		return thread;
	}
	
	/// <summary>
	/// The worker clears thread first; if the coroutine has already cleared RoutineTask, the worker
	/// sets READY itself.
	/// </summary>
	private void ProcessAsyncThread()
	{
		AsyncThread();
		
		thread = null;
		
		if( RoutineTask == null)
		{
			currentTaskState = AsyncTaskState.READY;
		}
	}
	
	/// <summary>
	/// Yielding the nested enumerator makes Unity run OnMainThread to completion before the lines
	/// below run.
	/// </summary>
	private IEnumerator RoutineMainThread()
	{
		yield return RoutineTask;
		
		RoutineTask = null;
		
		if( thread == null)
		{
			currentTaskState = AsyncTaskState.READY;
		}
	}


}
