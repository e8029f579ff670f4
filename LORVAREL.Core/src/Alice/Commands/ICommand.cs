namespace LORVAREL.Core.Alice.Commands
{
	/// <summary>
	/// <para>Stellt ein reversibles Kommando dar. Gibt Aufschluss darüber, 
	/// welche Veränderungen daran vorgenommen wurden (oder noch anstehen), 
	/// und mit welchem Werkzeug sie vorgenommen wurden.</para>
	/// <para>Die Kommandos müssen dazu dienen, eine globale Undo-Queue zu erstellen. 
	/// Momentan ist diese nicht notwendig.</para>
	/// </summary>
	public interface ICommand
	{
		/// <summary>
		/// Beschreibt, welche Operation hier durchgeführt wurde.
		/// </summary>
		string Text { get; } 
	}
}
