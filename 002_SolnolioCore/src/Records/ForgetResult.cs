namespace Solnolio.Core.Records;

/// <summary>What a forget pass actually did — surfaced so the caller can show it.</summary>
public sealed record ForgetResult(int Rows, int Transactions);
