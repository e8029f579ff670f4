using System;
using System.Reflection;

namespace LORVAREL.Core.Materials.Assignments
{
	/// <summary>
	/// Bit flags that build on each other: Gesendet = 1 | 4 = 5, FürMitarbeiterAbgerechnet = 5 | 8
	/// = 13, FürKundenAbgerechnet = 5 | 16 = 21, and Abgerechnet = 13 | 21 = 29.
	/// </summary>
	[Flags]
	[Obfuscation( Exclude = true, ApplyToMembers = true, Feature = "MembersOnly" )]
	public enum Auftragsstatus
	{
		/// <summary>
		/// <para>Ein (regulärer) Auftrag kann erst als Bestätigt gewertet werden, sobald 
		/// das Bestätigen durchlaufen wurde. Dies bedeutet dann, dass die relevanten 
		/// Felder aus dem letztendlich tatsächlich durchgeführten Auftrag eingetragen 
		/// werden müssen.</para>
		/// 
		/// <para>Durch diesen Prozess sollten Aufträge nicht verloren gehen. Es wird 
		/// stets eine rechtmäßige Rechnung erstellt, deren Daten mit dem 
		/// letzendlich tatsächlich geschehenen übereinstimmen, so dass auch bei verschiedenen 
		/// Eventualitäten der Durchführung ein korrektes Ergebnis produziert wird. Die 
		/// Buchhaltung kann damit besser planen und seitens LORVAREL können korrektere Kunden-, 
		/// Mitarbeiter- und Finanzberichte erstellt werden. In Einzelfällen kann die 
		/// Bestätigung durch die Buchhaltung angewiesen werden.</para>
		/// 
		/// <para>Dieser Wert wurde auch früher schon vergeben, das Bestätigen des Auftrags 
		/// ist nun aber der neue, aktuelle Weg.</para>
		/// </summary>
		NichtBestätigt = 0,

		/// <summary>
		/// <para>Ein (regulärer) Auftrag kann erst als Bestätigt gewertet werden, sobald 
		/// das Bestätigen durchlaufen wurde. Dies bedeutet dann, dass die relevanten 
		/// Felder aus dem letztendlich tatsächlich durchgeführten Auftrag eingetragen 
		/// werden müssen.</para>
		/// 
		/// <para>Durch diesen Prozess sollten Aufträge nicht verloren gehen. Es wird 
		/// stets eine rechtmäßige Rechnung erstellt, deren Daten mit dem 
		/// letzendlich tatsächlich geschehenen übereinstimmen, so dass auch bei verschiedenen 
		/// Eventualitäten der Durchführung ein korrektes Ergebnis produziert wird. Die 
		/// Buchhaltung kann damit besser planen und seitens LORVAREL können korrektere Kunden-, 
		/// Mitarbeiter- und Finanzberichte erstellt werden. In Einzelfällen kann die 
		/// Bestätigung durch die Buchhaltung angewiesen werden.</para>
		/// 
		/// <para>Dieser Wert wurde auch früher schon vergeben, das Bestätigen des Auftrags 
		/// ist nun aber der neue, aktuelle Weg.</para>
		/// </summary>
		Bestätigt = 1,

		/// <summary>
		/// Abgesagt is bit 2 on its own and shares no bits with the Bestätigt chain.
		/// </summary>
		Abgesagt = 2,

		/// <summary>
		/// The bit that <see cref="Gesendet"/> adds to <see cref="Bestätigt"/>. As a value it ranks
		/// above Bestätigt and Abgesagt and below every sent or billed state.
		/// </summary>
		Quittiert = 1 << 2,

		/// <summary>
		/// Wird immer als Fortsetzung von <see cref="Bestätigt"/> genutzt, nachdem 
		/// der Auftrag abgesendet wurde.
		/// </summary>
		Gesendet = Bestätigt | (1 << 2),

		/// <summary>
		/// Includes Gesendet's bits, so a check with HasFlag(Gesendet) is also true for both
		/// billing states.
		/// </summary>
		FürMitarbeiterAbgerechnet = Gesendet | (1<<3),

		FürKundenAbgerechnet = Gesendet | (1 << 4),

		/// <summary>
		/// Only matches when both billing bits (8 and 16) are set. One of them alone is not
		/// Abgerechnet.
		/// </summary>
		Abgerechnet = FürMitarbeiterAbgerechnet | FürKundenAbgerechnet
	}
}
