/*
 * Groups classification fields such as addressee, originator, status, storage and review dates.
 * The nullable dates, cycle period and Official flag let a field stay unset rather than take a
 * default value, and the strings are null when unset.
 */
using System;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

public class ClassifyInfo {
	public string Accession { get; set; }
	public string Addressee { get; set; }
	public int? CyclePeriod { get; set; }
	public DateTime? DocDate { get; set; }
	public string Essential { get; set; }
	public string Establishment { get; set; }
	public DateTime? LastReviewDate { get; set; }
	public DateTime? NextReviewDate { get; set; }
	public bool? Official { get; set; }
	public string Originator { get; set; }
	public DateTime? ReceivedDate { get; set; }
	public string RSI { get; set; }
	public string SentTo { get; set; }
	public string Status { get; set; }
	public DateTime? StatusDate { get; set; }
	public string Storage { get; set; }
	public string Subject { get; set; }
}
