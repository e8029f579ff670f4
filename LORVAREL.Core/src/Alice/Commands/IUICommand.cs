using LORVAREL.Core.Alice.Tools;

namespace LORVAREL.Core.Alice.Commands
{
	/// <summary>
	/// <para>Stellt einen Rückgängigmachungspunkt dar, der der GUI hinzugefügt wird. 
	/// Zu diesem Zweck muss diese den Aufruf von <see cref="IDrawTool.Redo"/> 
	/// und <see cref="IDrawTool.Undo"/> managen.</para>
	/// <para>Soll irgendwann einmal eine Undo-Queue außerhalb der GUI ermöglicht werden, 
	/// so sollte die direkte Interaktion mit <see cref="IDrawTool"/> vermieden werden, 
	/// und statt dessen <see cref="IDrawCommand"/>-Objekte ausgetauscht werden, 
	/// die dann auf Zeichnungen angewendet werden können. Diese werden dann mit 
	/// <see cref="IDrawTool.ToCommand"/> erzeugt.</para>
	/// </summary>
	public interface IUICommand : ICommand
	{
		/// <summary>
		/// Das Tool, das dieses Kommando erzeugt hat.
		/// </summary>
		IDrawTool Source { get; }
	}
}
