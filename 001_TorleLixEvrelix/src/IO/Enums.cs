namespace TorleLix.Evrelix.IO
{
	/// <summary>
	/// Lists the possible replicator statuses.
	/// </summary>
	public enum FolderReplicatorStatus : int
	{
		/// <summary>
		/// Job replication completed.
		/// </summary>
		Completed,
		/// <summary>
		/// Copying files.
		/// </summary>
		CopyingFiles,
		/// <summary>
		/// Creating folders.
		/// </summary>
		CreatingFolders,
		/// <summary>
		/// Deleting files.
		/// </summary>
		DeletingFiles,
		/// <summary>
		/// Deleting folders.
		/// </summary>
		DeletingFolders,
		/// <summary>
		/// Job replication failed.
		/// </summary>
		Failed,
		/// <summary>
		/// Standing by.
		/// </summary>
		Inactive,
		/// <summary>
		/// Job replication paused.
		/// </summary>
		Paused,
		/// <summary>
		/// Scanning destination folder.
		/// </summary>
		ScanningDestination,
		/// <summary>
		/// Scanning source folder.
		/// </summary>
		ScanningSource,
	}

	/// <summary>
	/// Statuses available to a job.
	/// </summary>
	public enum JobStatus : int
	{
		/// <summary>
		/// Inactive job; standing by.
		/// </summary>
		Inactive,
		/// <summary>
		/// Job is queued.
		/// </summary>
		Queued,
		/// <summary>
		/// Job is active.
		/// </summary>
		Active,
		/// <summary>
		/// Job is complete.
		/// </summary>
		Completed,
		/// <summary>
		/// Job has been canceled.
		/// </summary>
		Canceled,
		/// <summary>
		/// Job has failed.
		/// </summary>
		Failed,
		/// <summary>
		/// Job is initializing.
		/// </summary>
		Initialize,
		/// <summary>
		/// Finalizing job.
		/// </summary>
		Finalize,
	}
}
