/*
 * Saves and cancels movements through the API client, involving NfeHelper when an invoice must
 * also be sent or cancelled. A null movement fails with code 444.
 */
using ApiClient;
using Dominio.DTO;
using Dominio.Results;
using Single.Services;

namespace Single.Helper;

public class MovimentoHelper(ISessionService Session)
{
	public async Task<Result<ResultMovimento?>> Save(MovimentoDTO? movimento, bool enviarNfe = false)
	{
		if (movimento is null)
			return Result<ResultMovimento?>.Fail(444);

		// Only a nature explicitly marked non-fiscal, or enviarNfe being false, leads to a direct
		// save. A null nature with enviarNfe true goes to NfeHelper.
		if (movimento.NaturezaOperacao?.OperacaoFiscal == false || !enviarNfe)
		{
			var result = await ApiHandler.MovimentoController().Save(movimento);
			if (!result.IsSuccess) return result.Error!;
			else return new ResultMovimento() { Movimento = result.Value };
		}

		return await new NfeHelper(Session).EnviarNfe(movimento, DialogHelper.GetNfeSender(), false);
	}

	public async Task<Result<MovimentoDTO?>> Cancelar(MovimentoDTO? movimento)
	{
		if (movimento is null)
			return Result<MovimentoDTO?>.Fail(444);

		// The NFe is cancelled first only when its status is 100 and the issuer is not marked as
		// other than the company. If that cancel fails, the API cancel is skipped.
		if (movimento.MovimentoFiscal is null
			|| movimento.MovimentoFiscal.Nfe is null
			|| movimento.MovimentoFiscal.Nfe.Status != 100
			|| movimento.NaturezaOperacao?.EmpresaEmitente == false)
		{
			return await SaveCancelamento(movimento);
		}

		var result = await new NfeHelper(Session).Cancelar(movimento);
		if (result.IsSuccess) return await SaveCancelamento(movimento);
		else return result;
	}

	private async Task<Result<MovimentoDTO?>> SaveCancelamento(MovimentoDTO movimento)
	{
		var result = await ApiHandler.MovimentoController().Cancelar(movimento.Id);
		if (result.IsSuccess) return movimento;
		else return result.Error!;
	}
}
