namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// An object that writes its state to a memory entry and reads it back.
	/// </summary>
	public interface IMemorizable : IMemorizationRoot
	{
		void BeforeRememberingState();
		void RememberState(MemoryEntry memoryEntry);
		void AfterRememberingState();
		void BeforeRestoringState();
		void RestoreState(MemoryEntry memoryEntry);
		void AfterRestoringState();
	}
}
